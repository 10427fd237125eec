/*
 * Serves the template review screens of the examination module. Each action reads its JSON request
 * body itself and calls TemplateReviewDB or CommonExaminationValidation. It answers with a
 * CommonDataOut whose Data is JSON encrypted by Common.EncryptAPIData_unicode and whose StatusCode
 * is 1 on success, 0 on failure and 2 when validation hands back a workbook. GetTemplateReviewList
 * gathers each review's uploaded Excel templates from local disk, DocumentPath or the blob
 * container, merges their rows through AppendDataSetToMaster and adds the review list through
 * ConvertListToDataTable. ValidateImportExaminationDetails and CalculateHealthIndicator fetch a
 * workbook, confine file paths with CombineWithinDirectory and run validation, import and
 * indicator steps. ProcessAppointmentFiles pulls appointment documents and replaces stored
 * examination documents through DeleteDocumentForExamination and
 * CommonDocumentUploadController.UploadDocument.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Transactions;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a Bearer token and is routed as api/v{version}/TemplateReview/{action
    /// name}, and the class carries the DecryptAPIRequest attribute with the arguments shown. The
    /// HTTP actions take no bound parameters and read Request.Body directly.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest (new object[]{ 2, 5, 4, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class TemplateReviewController : ControllerBase
    {
        // Connection string options, passed on to TemplateReviewDB, CommonExaminationValidation,
        // CommonDocumentUploadController, Helper and AlertNotification.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        // App settings options, passed to CommonExaminationValidation and AlertNotification.
        private readonly IOptions<AppSettings> appSettingsProperties;
        // Accessor handed to CommonDocumentUploadController and CommonExaminationValidation; the
        // actions in this class use the controller's own Request instead.
        public readonly IHttpContextAccessor _context;
        // Source of the appSettings keys read here (StorageConnection, DocumentPath,
        // ApplicationPath), also passed to every helper object this class builds.
        private readonly IConfiguration _Configuration;
        // Static, so one value is shared by all instances, and every constructor call overwrites
        // it from appSettings:StorageConnection. GetTemplateReviewList and
        // OnGetAzureFileNameofappointmentdoc parse it as the blob storage account.
        public static string StorageConnection { get; private set; }
        // Static root folder for ConfigId 2 templates in GetTemplateReviewList, overwritten by
        // each constructor call from appSettings:DocumentPath.
        public static string DocumentPath { get; private set; }
        // Host environment, whose WebRootPath roots the HistoryData folder in
        // DeleteDocumentForExamination.
        private readonly IWebHostEnvironment env;
        // Rule engine provider, passed into each CommonExaminationValidation that commonObjExam
        // builds.
        private readonly IRuleEngineProvider _ruleEngineProvider;
        // Stores the injected services and refreshes the two static settings from configuration; a
        // missing key stores null in them.
        public TemplateReviewController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment _env, IRuleEngineProvider ruleEngineProvider)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            env = _env;
            appSettingsProperties = _appSettingsProperties;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            _ruleEngineProvider = ruleEngineProvider;
        }
        // Expression-bodied, so every read builds a new CommonDocumentUploadController and no
        // state is kept between uses. ProcessAppointmentFiles therefore gets a fresh instance for
        // each upload.
        public CommonDocumentUploadController _generalExaminationUpdateDB => new CommonDocumentUploadController(env,strConnectionString, _context, _Configuration);
        // A new TemplateReviewDB is built on each access; every database call of the list and
        // master actions goes through one of these.
        TemplateReviewDB templateReviewDB => new TemplateReviewDB(strConnectionString, _Configuration);
        // A new CommonExaminationValidation is built on each access, so successive calls in
        // ValidateImportExaminationDetails each run on their own instance and share no instance
        // state.
        private CommonExaminationValidation commonObjExam => new CommonExaminationValidation(strConnectionString, appSettingsProperties, _Configuration, _context, _ruleEngineProvider);

        // Returns the status options for request.StatusTypeId. A null list gives status 0 with "No
        // record found!!!", while an empty but non-null list still counts as success. A body of
        // "null" leaves request null, and the resulting exception ends in the catch with the
        // administrator message.
        [HttpPost]
        public async Task<CommonDataOut> GetStatusDropdownList()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                // Disposing the StreamReader also disposes Request.Body, so the body is read
                // exactly once; the same pattern repeats in each action below.
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<TemplateReview>(requestBody.ToString());
                List<SelectListItem> dsResult = await templateReviewDB.GetStatusDropdownList(request.StatusTypeId);
                return new CommonDataOut
                {
                    Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null,
                    StatusCode = dsResult != null ? 1 : 0,
                    StatusMessage = dsResult != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        // Loads provider master rows for the SetupGroupWiseProvider filter in the body. Success is
        // returned only when Common.CheckDsIsNull returns true for the result. Otherwise, and on
        // any exception, the reply is status 0 with "Please try again".
        [HttpPost]
        public async Task<CommonDataOut> LoadProviderMaster()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var RequestParams = JsonConvert.DeserializeObject<SetupGroupWiseProvider>(requestBody.ToString());
                DataSet dataSetResult = await templateReviewDB.LoadProviderMaster(RequestParams);
                if (Common.CheckDsIsNull(dataSetResult))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetResult)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Same flow as LoadProviderMaster, but it deserializes a TemplateReview and loads round
        // group master rows.
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var RequestParams = JsonConvert.DeserializeObject<TemplateReview>(requestBody.ToString());
                DataSet dataSetResult = await templateReviewDB.LoadRoundGroupMaster(RequestParams);
                if (Common.CheckDsIsNull(dataSetResult))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetResult)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Merges the first table of sourceDataSet into a table named "CombinedRows" in
        // masterDataSet, so sheets with differing columns from several reviews end up in one
        // table. The first call clones the source schema, and later calls add only column names
        // not seen yet. Any further tables in sourceDataSet are ignored.
        private void AppendDataSetToMaster(DataSet sourceDataSet, DataSet masterDataSet)
        {
            DataTable sourceTable = sourceDataSet.Tables[0];
            // The rename changes the caller's own table, which is why GetTemplateReviewList
            // renames it to "ExaminationDetails" right after the call. It must happen before Clone
            // so that the cloned master table carries the name looked up below.
            sourceTable.TableName = "CombinedRows";
            // Ensure the master DataSet has a table to append rows to
            if (!masterDataSet.Tables.Contains("CombinedRows"))
            {
                // Clone copies columns and constraints but no rows; adding sourceTable itself
                // would fail because it already belongs to sourceDataSet.
                masterDataSet.Tables.Add(sourceTable.Clone());
            }
            DataTable targetTable = masterDataSet.Tables["CombinedRows"];
            // Ensure the target table has all columns from the source
            foreach (DataColumn column in sourceTable.Columns)
            {
                if (!targetTable.Columns.Contains(column.ColumnName))
                {
                    // A column added here takes the type of the source column where it first
                    // appears; later sources with another type for that name go through the
                    // conversion below.
                    targetTable.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            // Append rows with column data mapping and handle DBNull
            foreach (DataRow sourceRow in sourceTable.Rows)
            {
                // NewRow uses the master schema, so master columns absent from this source keep
                // their default (DBNull unless a default is set) in these rows.
                DataRow newRow = targetTable.NewRow();

                foreach (DataColumn column in sourceTable.Columns)
                {
                    if (targetTable.Columns.Contains(column.ColumnName))
                    {
                        // Double columns are filled by parsing the text form: "12.5" gives 12.5,
                        // while "", "n/a" or a DBNull (whose text is empty) give DBNull. Any other
                        // value the column can't take, such as text into an int column, throws,
                        // and the catch stores DBNull, so one bad cell never drops the row.
                        try
                        {
                            // Handle DBNull for numeric columns
                            if (targetTable.Columns[column.ColumnName].DataType == typeof(double))
                            {
                                // Parse as double if the column has a double data type
                                newRow[column.ColumnName] = double.TryParse(sourceRow[column].ToString(), out double value) ? value : DBNull.Value;
                            }
                            else
                            {
                                // Copy as is for non-numeric columns
                                newRow[column.ColumnName] = sourceRow[column];
                            }
                        }
                        catch (Exception)
                        {
                            // If parsing fails, set to DBNull
                            newRow[column.ColumnName] = DBNull.Value;
                        }
                    }
                }
                // Rows go in source order after the rows merged by earlier calls.
                targetTable.Rows.Add(newRow);
            }
        }

        // Fetches the review list, then reads each review's uploaded Excel templates from the
        // store chosen by ConfigId (1 = wwwroot, 2 = DocumentPath, 3 = blob container) to set
        // RowCount and MasterDataSet. It returns one DataSet holding the merged sheet rows
        // followed by the review table. Reviews with any other ConfigId keep the RowCount and
        // MasterDataSet returned by TemplateReviewDB.GetTemplateReviewList.
        public async Task<CommonDataOut> GetTemplateReviewList()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var RequestParams = JsonConvert.DeserializeObject<TemplateReview>(requestBody.ToString());
                List<TemplateReview> dsResult = await templateReviewDB.GetTemplateReviewList(RequestParams);
                // Collects "CombinedRows" across every review and file, and is the DataSet
                // serialized back to the caller.
                DataSet masterDataSet = new DataSet("MasterDataSet");
                // Iterate over TemplateReview objects in the list
                foreach (var review in dsResult)
                {
                    // Local layout is
                    // wwwroot/Content/{OrgId}/AppoinmentExaminationTemplate/{RoundGroupId}/{Id},
                    // resolved against the process's current directory rather than
                    // env.WebRootPath.
                    if (review.ConfigId == 1)
                    {
                        string directoryPath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", $"{SecuritySession.UserProfile.OrgId}", "AppoinmentExaminationTemplate", $"{review.RoundGroupId}", $"{review.Id}");
                        if (Directory.Exists(directoryPath))
                        {
                            // GetFiles lists only the top level of the folder, so templates in
                            // subfolders are not read.
                            string[] fileNames = Directory.GetFiles(directoryPath);
                            // Sums rows over every Excel file in the folder. For example, two
                            // workbooks of 10 and 15 rows plus a PDF give RowCount 25, with the
                            // PDF skipped by the extension test.
                            int totalDataCount = 0;
                            var dataset = new DataSet();
                            foreach (string fileName in fileNames)
                            {
                                // The extension match ignores case, so "Report.XLSX" is read as
                                // well.
                                if (Path.GetExtension(fileName).Equals(".xls", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(fileName).Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Only the first sheet's table is kept: it is taken out, the
                                    // set is cleared, and the table is added back on its own.
                                    dataset = ExportToExcelCommon.ReadExcelDataSet(fileName);
                                    var Table = dataset.Tables[0];
                                    dataset.Tables.Clear();
                                    dataset.Tables.Add(Table);

                                    // Check if the dataset has at least one table
                                    if (dataset.Tables.Count > 0)
                                    {
                                        var dataTable = dataset.Tables[0];

                                        // Check if the "Id" column exists in the dataTable
                                        if (!dataTable.Columns.Contains("Id"))
                                        {
                                            // Sheets without an Id column get one, so every merged
                                            // row can be matched to its review.
                                            dataTable.Columns.Add("Id", typeof(int));
                                        }

                                        // Iterate through each row and set the new value for the "Id" column
                                        dataTable.AsEnumerable().ToList().ForEach(row =>
                                        {
                                            // Every row is stamped with the review's Id,
                                            // overwriting any Id value the sheet already had.
                                            row.SetField("Id", review.Id.ToString());
                                        });

                                        // Append the DataSet's first DataTable to the master DataSet
                                        AppendDataSetToMaster(dataset, masterDataSet);
                                        // AppendDataSetToMaster renamed this table to
                                        // "CombinedRows"; renaming it here affects only the
                                        // per-file DataSet, because the master holds its own clone
                                        // and row copies.
                                        dataset.Tables[0].TableName = "ExaminationDetails";
                                        totalDataCount += dataTable.Rows.Count;
                                    }
                                }
                            }
                            // Total data count from all files
                            review.RowCount = totalDataCount;
                            // dataset is replaced for each file, so MasterDataSet holds only the
                            // last Excel file read, while RowCount covers all of them. A folder
                            // with no Excel file leaves an empty DataSet here.
                            review.MasterDataSet = dataset;                            
                        }
                        else
                        {
                            // A missing folder gives 0 and leaves MasterDataSet as it came from
                            // the database call.
                            review.RowCount = 0;
                        }
                    }
                    else if (review.ConfigId == 2) // File Path Upload
                    {
                        // Same handling as ConfigId 1, but rooted at the configured DocumentPath
                        // instead of wwwroot.
                        string directoryPath = Path.Combine(DocumentPath, $"{SecuritySession.UserProfile.OrgId}", "AppoinmentExaminationTemplate", $"{review.RoundGroupId}", $"{review.Id}");

                        if (Directory.Exists(directoryPath))
                        {
                            string[] fileNames = Directory.GetFiles(directoryPath);
                            int totalDataCount = 0;
                            var dataset = new DataSet();

                            foreach (string fileName in fileNames)
                            {
                                if (Path.GetExtension(fileName).Equals(".xls", StringComparison.OrdinalIgnoreCase) ||
                                    Path.GetExtension(fileName).Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
                                {
                                    dataset = ExportToExcelCommon.ReadExcelDataSet(fileName);
                                    var Table = dataset.Tables[0];
                                    dataset.Tables.Clear();
                                    dataset.Tables.Add(Table);

                                    if (dataset.Tables.Count > 0)
                                    {
                                        var dataTable = dataset.Tables[0];

                                        if (!dataTable.Columns.Contains("Id"))
                                        {
                                            dataTable.Columns.Add("Id", typeof(int));
                                        }

                                        dataTable.AsEnumerable().ToList().ForEach(row =>
                                        {
                                            row.SetField("Id", review.Id.ToString());
                                        });

                                        AppendDataSetToMaster(dataset, masterDataSet);
                                        dataset.Tables[0].TableName = "ExaminationDetails";
                                        totalDataCount += dataTable.Rows.Count;
                                    }
                                }
                            }

                            review.RowCount = totalDataCount;
                            // As in the local branch, only the last file's DataSet is kept.
                            review.MasterDataSet = dataset;
                        }
                        else
                        {
                            review.RowCount = 0;
                        }
                    }
                    else if (review.ConfigId == 3) // Azure Storage
                    {
                        // The storage account is parsed from the static StorageConnection, and the
                        // container is created if it does not exist yet.
                        var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        var blobClient = storageAccount.CreateCloudBlobClient();
                        var containerRef = blobClient.GetContainerReference("lordefencontainer");
                        containerRef.CreateIfNotExists();
                        string Orgid = SecuritySession.UserProfile.OrgId.ToString();
                        // The prefix ends with "/", so review 12 does not also pick up blobs of
                        // review 120.
                        string directoryPath = $"Content/{Orgid}/AppoinmentExaminationTemplate/{review.RoundGroupId}/{review.Id}/";

                        CloudBlobDirectory blobDirectory = containerRef.GetDirectoryReference(directoryPath);
                        int totalDataCount = 0;
                        var dataset3 = new DataSet();
                        // Listing is paged. Each segment returns a continuation token, and the
                        // loop runs until the service returns none, so prefixes with more blobs
                        // than one page are read in full.
                        BlobContinuationToken continuationToken = null;

                        do
                        {
                            // Flat listing also returns blobs in nested virtual folders under the
                            // review's prefix, unlike the local branches, which read only the top
                            // level.
                            var response = await blobDirectory.ListBlobsSegmentedAsync(
                                useFlatBlobListing: true,
                                blobListingDetails: BlobListingDetails.None,
                                maxResults: null,
                                currentToken: continuationToken,
                                options: null,
                                operationContext: null
                            );

                            continuationToken = response.ContinuationToken;

                            // OfType keeps only block blobs; directory entries and other blob
                            // kinds are skipped.
                            foreach (var blobItem in response.Results.OfType<CloudBlockBlob>())
                            {
                                string fileExtension = Path.GetExtension(blobItem.Name);

                                if (fileExtension.Equals(".xls", StringComparison.OrdinalIgnoreCase) ||
                                    fileExtension.Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The Excel reader takes a file path, so each blob is copied
                                    // to a fresh temp file, read, and the file is then deleted.
                                    using (var blobStream = await blobItem.OpenReadAsync())
                                    {
                                        // Create a temporary file to store the stream content
                                        string tempFilePath = Path.GetTempFileName();
                                        using (var fileStream = System.IO.File.OpenWrite(tempFilePath))
                                        {
                                            await blobStream.CopyToAsync(fileStream);
                                        }

                                        // Same steps as the file branches: keep the first sheet,
                                        // stamp Id, merge into the master, add to the count.
                                        dataset3 = ExportToExcelCommon.ReadExcelDataSet(tempFilePath);
                                        var Table = dataset3.Tables[0];
                                        dataset3.Tables.Clear();
                                        dataset3.Tables.Add(Table);
                                        // Check if the dataset has at least one table
                                        if (dataset3.Tables.Count > 0)
                                        {
                                            // Check if the "Id" column exists in the dataTable
                                            if (!dataset3.Tables[0].Columns.Contains("Id"))
                                            {
                                                dataset3.Tables[0].Columns.Add("Id", typeof(int));
                                            }
                                            dataset3.Tables[0].AsEnumerable().ToList().ForEach(row =>
                                            {
                                                row.SetField("Id", review.Id.ToString());
                                            });
                                            // Append the DataSet's first DataTable to the master DataSet
                                            AppendDataSetToMaster(dataset3, masterDataSet);
                                            dataset3.Tables[0].TableName = "ExaminationDetails";
                                            totalDataCount += dataset3.Tables[0].Rows.Count;
                                        }
                                        // Clean up temporary file
                                        System.IO.File.Delete(tempFilePath);
                                    }
                                }
                            }
                        } while (continuationToken != null);
                        // Total data count from all blobs
                        review.RowCount = totalDataCount;
                        // Holds the DataSet of the last Excel blob read, or an empty one if none
                        // matched.
                        review.MasterDataSet = dataset3;
                        continuationToken = null; // Explicit dereferencing to release memory
                    }
                }
                // Converted after the loop, so the RowCount and MasterDataSet values set above are
                // part of the review rows.
                DataTable reviewTable = ConvertListToDataTable(dsResult);
                // Append the converted DataTable to the master DataSet
                masterDataSet.Tables.Add(reviewTable);
                // Tables[0] is "CombinedRows" when any sheet rows were merged, and otherwise the
                // review table just added.
                return new CommonDataOut
                {
                    Data = masterDataSet.Tables[0] != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterDataSet)) : null,
                    StatusCode = masterDataSet.Tables[0] != null ? 1 : 0,
                    StatusMessage = masterDataSet.Tables[0] != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        // Resolves fileName against directoryPath and throws ArgumentException unless the result
        // lies inside that folder. For example, folder C:\app\wwwroot\Content\7 with "..\8\a.xlsx"
        // resolves to C:\app\wwwroot\Content\8\a.xlsx, which lacks the prefix
        // C:\app\wwwroot\Content\7\ and is rejected. A rooted fileName replaces the base in
        // Path.Combine, so an absolute path passes only when it already points inside the folder.
        private static string CombineWithinDirectory(string directoryPath, string fileName)
        {
            string basePath = Path.GetFullPath(directoryPath);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The trailing separator stops a sibling such as ...\Content\70 from passing as inside
            // ...\Content\7. An empty fileName resolves to the folder itself and is rejected too.
            // The comparison is ordinal, so it is case-sensitive.
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar) ? basePath : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new ArgumentException("Invalid file name.", nameof(fileName));
            }
            return fullPath;
        }

        // Builds a table with one column per public property of the first item's runtime type and
        // one row per item. A null or empty list gives a table with no columns and no rows.
        private DataTable ConvertListToDataTable(List<TemplateReview> list)
        {
            // Create a DataTable
            DataTable dataTable = new DataTable();

            // If the list is empty, return an empty DataTable
            if (list == null || list.Count == 0)
                return dataTable;

            // Get the properties of the runtime type of the first item
            PropertyInfo[] properties = list[0].GetType().GetProperties();

            // Add columns to the DataTable based on the properties
            foreach (var property in properties)
            {
                dataTable.Columns.Add(property.Name, property.PropertyType);
            }

            // Add rows to the DataTable
            foreach (var item in list)
            {
                DataRow row = dataTable.NewRow();

                // Populate the row based on the TemplateReview object values
                foreach (var property in properties)
                {
                    // Null property values are stored as DBNull, the form DataRow expects for
                    // missing data.
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }


        // Approves or rejects the template described in the body. A positive count from
        // TemplateReviewDB is returned as the Data; 0, a negative value or an exception gives
        // "Please try again".
        [HttpPost]
        public async Task<CommonDataOut> ApproveRejectTemplate()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<TemplateReview>(requestBody.ToString());
                int dsResult = await templateReviewDB.ApproveRejectTemplate(request);
                if (dsResult > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Builds the blob path of one template file and returns what
        // AzureStorageProvider.GetAzureFile gives for it. A missing key in the body throws
        // KeyNotFoundException and ends in "Please try again".
        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            string url = "";
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<Dictionary<string,string>>(requestBody);
                // Path.GetFileName keeps only the last segment of each value, so "../../Other/5"
                // becomes "5". The path keeps its fixed
                // Content/{org}/AppoinmentExaminationTemplate/{round}/{id}/{file} shape, with the
                // org always taken from the session.
                string Id = Path.GetFileName(request["Id"]);
                string RoundGroupId= Path.GetFileName(request["RoundGroupId"]);
                string Filename = Path.GetFileName(request["FileName"]);
                string orgId = SecuritySession.UserProfile.OrgId.ToString();
                url = AzureStorageProvider.GetAzureFile($"Content/" + orgId + "/AppoinmentExaminationTemplate/" + RoundGroupId + "/"+ Id +"/"+ Filename + "");
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(url)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Loads the pending appointments for the given Id in the caller's organisation and pushes
        // their documents into the examination store through ProcessAppointmentFiles with
        // examination type 1. Per-file download errors are only logged there, so success can be
        // reported even when no file was attached.
        [HttpPost]
        public async Task<CommonDataOut> ProviderDocumentUploadAndExaminationPending()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                // A missing or non-numeric Id throws here and ends in the catch.
                int id= Convert.ToInt32(request["Id"]);
                short OrgId= (short)SecuritySession.UserProfile.OrgId;

                // The organisation always comes from the session, never from the body.
                DataSet dsResult = await templateReviewDB.GetProviderDocumentUploadAndExaminationPending(id, OrgId);

                // Process the DataSet to extract file names and types
                await ProcessAppointmentFiles(dsResult, 1);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        // Validates a template workbook and, when validateType is "Import", imports it and runs
        // the document, indicator and assignment steps. The body must hold Id, fileUrl, fileName,
        // configType, validateType and examinationTypeId; a missing key or bad number throws and
        // returns "Some Error Occurred.". Status 2 returns the base64 workbook from validation, 0
        // carries an error text, and 1 means every requested step passed.
        [HttpPost]
        public async Task<CommonDataOut> ValidateImportExaminationDetails()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);

                long Id = Convert.ToInt64(request["Id"]);
                string fileUrl = request["fileUrl"];
                string fileName = request["fileName"];
                string configType = request["configType"];
                string validateType = request["validateType"];
                short examinationTypeId = Convert.ToInt16(request["examinationTypeId"]);
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                string filePath = "";
                // Validate URL
                if (string.IsNullOrEmpty(fileUrl))
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File URL is not provided." };
                }
                DataSet dtExcelData;
                // A configType of "1" reads a file already under wwwroot/Content/{orgId}; any
                // other value downloads the workbook over HTTP.
                if (configType != "1") // File Type
                {
                    // Only a template's own address is fetched, as OnGetAzureFile or DocumentShow gives it: under ApplicationPath (different drive) or in the storage container (Azure).
                    string documentUrl = new Uri(fileUrl).AbsoluteUri, applicationPath = _Configuration["appSettings:ApplicationPath"];
                    // The check passes when the absolute URL starts with ApplicationPath (skipped
                    // when that is unset) or with the container URI built from
                    // Startup.StorageConnection plus "/", ignoring case. A fileUrl that is not an
                    // absolute URI makes new Uri throw before any request is sent.
                    if (!(!string.IsNullOrEmpty(applicationPath) && documentUrl.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase))
                        && !documentUrl.StartsWith(CloudStorageAccount.Parse(Startup.StorageConnection).CreateCloudBlobClient().GetContainerReference("lordefencontainer").Uri.AbsoluteUri + "/", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new UnauthorizedAccessException("The file must come from the document store.");
                    }
                    using (HttpClient httpClient = new())
                    {
                        // A non-success HTTP status returns status 0 with that status code before
                        // anything is written to disk.
                        var response = await httpClient.GetAsync(fileUrl);
                        if (!response.IsSuccessStatusCode)
                        {
                            return new CommonDataOut { StatusCode = 0, StatusMessage = $"Failed to download the file from URL. HTTP Status: {response.StatusCode}" };
                        }
                        byte[] fileData = await response.Content.ReadAsByteArrayAsync();
                        // The path is relative, so it resolves against the process's current
                        // directory, and the folder is created on first use.
                        string directoryPath = "wwwroot/Content/TestExaminationTemplate";
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                        // fileName from the request must stay inside that folder, so "..\x.xlsx"
                        // is rejected. The copy is deleted right after it is read.
                        filePath = CombineWithinDirectory(directoryPath, fileName);
                        await System.IO.File.WriteAllBytesAsync(filePath, fileData);
                        // Validate if file exists
                        if (!System.IO.File.Exists(filePath))
                        {
                            return new CommonDataOut { StatusCode = 0, StatusMessage = "Downloaded file not found." };
                        }
                        dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                        System.IO.File.Delete(filePath);
                    }
                }
                else
                {
                    // Path.GetFullPath turns a relative fileUrl into an absolute path against the
                    // current directory, for example "wwwroot/Content/7/a.xlsx" for org 7.
                    // CombineWithinDirectory keeps it only when it lies inside the caller's own
                    // wwwroot/Content/{orgId}, so another organisation's folder is refused.
                    filePath = CombineWithinDirectory(Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", orgId.ToString()), Path.GetFullPath(fileUrl));
                    if (!System.IO.File.Exists(filePath))
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = "File not found at the specified path." };
                    }
                    dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                }
                // Opens an ambient transaction with a five-minute timeout, and async flow is
                // enabled so it follows the awaits below. Work that enlists in it is committed
                // only if Complete runs, so every early return inside this block rolls that work
                // back.
                using (TransactionScope transaction = new(TransactionScopeOption.Required, new TransactionOptions { Timeout = TimeSpan.FromMinutes(5)}, TransactionScopeAsyncFlowOption.Enabled))
                {
                    // Call the ValidateExaminationAllDetails method with the loaded data
                    CommonExaminationValidation.ValidateExaminationDetail definition = new();
                    definition.ExaminationTypeId = examinationTypeId;
                    definition.OrgId = orgId;
                    definition.Type = 2;
                    definition.EntryType = "Template Review";
                    definition.SetupGroupId = 0;
                    definition.IsMandatoryDoctor = false;
                    var validationResult = await commonObjExam.ValidateExaminationAllDetails(dtExcelData, definition);
                    // The result is round-tripped through JSON so that Value.ErrorList and
                    // Value.ExcelBase64 can be read dynamically. If either member is absent,
                    // calling ToString on it throws, and the outer catch takes over.
                    string jsonString = JsonConvert.SerializeObject(validationResult);
                    dynamic resultObject = JObject.Parse(jsonString);
                    string errorMessage = resultObject.Value.ErrorList.ToString();
                    string excelBase64Result = resultObject.Value.ExcelBase64.ToString();
                    // A workbook wins over error text: status 2 returns it, and the transaction is
                    // left uncompleted.
                    if (excelBase64Result != "")
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(excelBase64Result)),
                            StatusCode = 2,
                            StatusMessage = ""
                        };
                    }
                    else if (errorMessage != "") 
                    {
                        // Error text without a workbook gives status 0 with that text as the
                        // message.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                            StatusCode = 0,
                            StatusMessage = errorMessage
                        };
                    }
                    else
                    {
                        // Only "Import" goes on to the import steps. Any other validateType
                        // completes the transaction after validation alone and returns status 1.
                        if (validateType == "Import")
                        {
                            // A non-empty Value from ImportExaminations is treated as an error
                            // message and stops here, before any document or indicator work.
                            var importResult = await commonObjExam.ImportExaminations(examinationTypeId, true);
                            if (importResult.Value.ToString() != "")
                            {
                                return new CommonDataOut
                                {
                                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                                    StatusCode = 0,
                                    StatusMessage = importResult.Value.ToString()
                                };
                            }
                            else
                            {
                                // Process the DataSet to extract file names and types
                                DataSet getAllProvidedAppointment = await commonObjExam.GetAllProvidedAppointmentFromTemplate(dtExcelData, examinationTypeId, orgId);
                                await ProcessAppointmentFiles(getAllProvidedAppointment, examinationTypeId);
                                // A count of zero returns status 0 without Complete, so the
                                // transaction rolls back.
                                int dataUploadedUpdateXmlCount = await commonObjExam.DataUploadedUpdateXml(dtExcelData, examinationTypeId, orgId);
                                if (dataUploadedUpdateXmlCount > 0)
                                {
                                    // Runs only after a positive update count: it marks template
                                    // Id as imported, then computes health indicators for the same
                                    // sheet data.
                                    await commonObjExam.UpdateTemplateImported(Id, orgId);
                                    DataSet calResult = await commonObjExam.CalculateHealthIndicatorImport(dtExcelData, examinationTypeId, orgId);
                                    AlertNotification alertNotification = new(strConnectionString, _Configuration, appSettingsProperties);
                                    if (Common.CheckDsIsNull(calResult))
                                    {
                                        // Row 0 of the first table carries Result and
                                        // CounsellingUpdateCount. The alert is sent only when both
                                        // are positive, and appointments are assigned to doctors
                                        // whenever Result is positive.
                                        long IndicatorResult = Convert.ToInt64(calResult.Tables[0].Rows[0]["Result"]);
                                        if (IndicatorResult > 0)
                                        {
                                            long CounsellingUpdateCount = Convert.ToInt64(calResult.Tables[0].Rows[0]["CounsellingUpdateCount"]);
                                            if (CounsellingUpdateCount > 0)
                                            {
                                                SMSPredefine smsPredefine = new()
                                                {
                                                    FirstAppointmentId = 0,
                                                    ScriptType = "StoredProcedure",
                                                    UserId = SecuritySession.UserProfile.UserId,
                                                    OrgId = SecuritySession.UserProfile.OrgId
                                                };
                                                await alertNotification.SendAlert(79, smsPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                            }
                                            int assignUpdateXmlCount = await commonObjExam.AssignAppointmentToDoctorXml(dtExcelData, examinationTypeId, orgId);
                                        }
                                    }
                                }
                                else
                                {
                                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Some Error Occurred." };
                                }
                            }
                        }
                        // Reached after validate-only runs and after successful imports, including
                        // imports whose indicator result was empty or not positive.
                        transaction.Complete();
                    }
                }
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                    StatusCode = 1,
                    StatusMessage = ""
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Some Error Occurred." };
        }

        // Fetches a workbook the same way as ValidateImportExaminationDetails, but without a
        // transaction and always with examination type 1. It then computes indicators, sends the
        // alert when counselling rows were updated, assigns appointments and returns the Result
        // value. An indicator result that Common.CheckDsIsNull rejects, or a Result of zero or
        // less, gives the administrator failure message.
        [HttpPost]
        public async Task<CommonDataOut> CalculateHealthIndicator()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var request = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                string fileUrl = request["fileUrl"];
                string fileName = request["fileName"];
                string configType = request["configType"];
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                string filePath = "";
                DataSet dtExcelData;
                if (configType != "1")
                {
                    // Only a template's own address is fetched, as OnGetAzureFile or DocumentShow gives it: under ApplicationPath (different drive) or in the storage container (Azure).
                    string documentUrl = new Uri(fileUrl).AbsoluteUri, applicationPath = _Configuration["appSettings:ApplicationPath"];
                    if (!(!string.IsNullOrEmpty(applicationPath) && documentUrl.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase))
                        && !documentUrl.StartsWith(CloudStorageAccount.Parse(Startup.StorageConnection).CreateCloudBlobClient().GetContainerReference("lordefencontainer").Uri.AbsoluteUri + "/", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new UnauthorizedAccessException("The file must come from the document store.");
                    }
                    using (HttpClient httpClient = new())
                    {
                        var response = await httpClient.GetAsync(fileUrl);
                        byte[] fileData = await response.Content.ReadAsByteArrayAsync();
                        // Uses its own folder, relative to the current directory, and the
                        // downloaded copy is deleted right after it is read.
                        string directoryPath = "wwwroot/Content/ExaminationTemplateForIndicator";
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                        filePath = CombineWithinDirectory(directoryPath, fileName);
                        await System.IO.File.WriteAllBytesAsync(filePath, fileData);
                        dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                        System.IO.File.Delete(filePath);
                    }
                }
                else
                {
                    // Same containment rule as in the validate action: the path must lie inside
                    // the caller's wwwroot/Content/{orgId}.
                    filePath = CombineWithinDirectory(Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", orgId.ToString()), Path.GetFullPath(fileUrl));
                    dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                }
                DataSet calResult = await commonObjExam.CalculateHealthIndicatorImport(dtExcelData, 1, orgId);
                if (Common.CheckDsIsNull(calResult))
                {
                    long IndicatorResult = Convert.ToInt64(calResult.Tables[0].Rows[0]["Result"]);
                    if (IndicatorResult > 0)
                    {
                        long CounsellingUpdateCount= Convert.ToInt64(calResult.Tables[0].Rows[0]["CounsellingUpdateCount"]);
                        if (CounsellingUpdateCount > 0)
                        {
                            SMSPredefine smsPredefine = new()
                            {
                                FirstAppointmentId = 0,
                                ScriptType = "StoredProcedure",
                                UserId = SecuritySession.UserProfile.UserId,
                                OrgId = SecuritySession.UserProfile.OrgId
                            };
                            AlertNotification alertNotification = new(strConnectionString, _Configuration, appSettingsProperties);
                            await alertNotification.SendAlert(79, smsPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        // Assignment runs only after a positive Result and after any alert, just
                        // before the success reply.
                        await commonObjExam.AssignAppointmentToDoctorXml(dtExcelData,1, orgId);
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IndicatorResult)), StatusCode = 1, StatusMessage = "Success" };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        // Downloads one appointment document from
        // Content/{orgId}/ProviderAppointmentDocuments/{providerAppointmentId}/{fileName} in the
        // blob container and wraps it as an IFormFile for UploadDocument. A blank orgId,
        // appointment id or file name throws ArgumentException before any storage call. A missing
        // blob throws FileNotFoundException, which is logged and rethrown to the caller.
        public async Task<(IFormFile, string)> OnGetAzureFileNameofappointmentdoc(string orgId, string providerAppointmentId, string fileName, string configId)
        {
            if (string.IsNullOrWhiteSpace(orgId) || string.IsNullOrWhiteSpace(providerAppointmentId) || string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("One or more required parameters are null or empty.");
            }

            try
            {
                var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var containerRef = blobClient.GetContainerReference("lordefencontainer");

                var blobPath = $"Content/{orgId}/ProviderAppointmentDocuments/{providerAppointmentId}/{fileName}";

                var blockBlob = containerRef.GetBlockBlobReference(blobPath);

                bool blobExists = await blockBlob.ExistsAsync();
                if (!blobExists)
                {
                    throw new FileNotFoundException($"The file '{fileName}' does not exist in Azure Blob Storage.");
                }

                // The whole blob is buffered in memory and rewound, so the form file's content
                // starts at the first byte.
                var memoryStream = new MemoryStream();
                await blockBlob.DownloadToStreamAsync(memoryStream);
                memoryStream.Position = 0;

                // ContentType falls back to application/octet-stream when the blob has none.
                var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
                {
                    Headers = new HeaderDictionary(),
                    ContentType = blockBlob.Properties.ContentType ?? "application/octet-stream"
                };

                long size = formFile.Length;
                // Text summary of the form file. For example, "a.pdf" of 2048 bytes with type
                // application/pdf gives
                // Microsoft.AspNetCore.Http.FormFile,application/pdf,"form-data; name=""file"";
                // filename=""a.pdf""",2048,file,a.pdf.
                string dataString = $"Microsoft.AspNetCore.Http.FormFile,{formFile.ContentType},\"form-data; name=\"\"file\"\"; filename=\"\"{formFile.FileName}\"\"\",{size},{formFile.Name},{formFile.FileName}";

                return (formFile, dataString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An unexpected error occurred while retrieving the Azure file.");
                throw;
            }
        }

        // For each row of every table, fetches the appointment document by configid: 1 means local
        // wwwroot, 3 means blob storage, and anything else means the DocumentShow page of this
        // same site. When a file was fetched, it replaces the employee's stored documents for that
        // examination and setup. Rows need the columns Id, OrgId, name, configid, EmployeeCode,
        // EmployeeId, ExaminationTypeName, examinationTypeId and SetupId; a missing column throws
        // out of the method.
        private async Task ProcessAppointmentFiles(DataSet resultDataSet, short examinationTypeId)
        {
            List<IFormFile> formFilesList = new List<IFormFile>();

            foreach (DataTable dataTable in resultDataSet.Tables)
            {
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        string providerAppointmentId = row["Id"] != DBNull.Value ? Convert.ToString(row["Id"]) : string.Empty;
                        string orgId = row["OrgId"] != DBNull.Value ? Convert.ToString(row["OrgId"]) : string.Empty;
                        string fileName = row["name"] != DBNull.Value ? Convert.ToString(row["name"]) : string.Empty;
                        string configId = row["configid"] != DBNull.Value ? Convert.ToString(row["configid"]) : string.Empty;

                        string employeeId;

                        // A row with a blank Id, OrgId or name skips the download and is logged;
                        // with no file collected, the upload step below is skipped too.
                        if (!string.IsNullOrWhiteSpace(providerAppointmentId) &&
                            !string.IsNullOrWhiteSpace(orgId) &&
                            !string.IsNullOrWhiteSpace(fileName))
                        {
                            // Download errors are logged per row, and only that row's file is left
                            // out.
                            try
                            {
                                IFormFile formFile;
                                if (configId == "1")
                                {
                                    var request = Request.Scheme + "://" + Request.Host.Value;
                                    // Local layout is
                                    // wwwroot/Content/{OrgId}/ProviderAppointmentDocuments/{Id}/{name},
                                    // resolved from the current directory. MimeKit derives the
                                    // content type from the file name.
                                    var filePath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", orgId, "ProviderAppointmentDocuments", providerAppointmentId, fileName);

                                    if (!System.IO.File.Exists(filePath))
                                    {
                                        throw new FileNotFoundException($"The file '{fileName}' does not exist in the local file system.");
                                    }

                                    var fileBytes = await System.IO.File.ReadAllBytesAsync(filePath);
                                    var memoryStream = new MemoryStream(fileBytes);
                                    memoryStream.Position = 0;

                                    var formFiles = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
                                    {
                                        Headers = new HeaderDictionary(),
                                        ContentType = MimeTypes.GetMimeType(fileName)
                                    };
                                    formFilesList.Add(formFiles);
                                }
                                else if (configId == "3")
                                {
                                    // Errors from the blob download are rethrown there and caught
                                    // by this row's catch.
                                    var getResult = await OnGetAzureFileNameofappointmentdoc(orgId, providerAppointmentId, fileName, configId);
                                    formFile = getResult.Item1;
                                    string dataString = getResult.Item2;

                                    formFilesList.Add(formFile);
                                }
                                else
                                {
                                    // Other configid values fetch the document from this site's
                                    // own DocumentShow page with flag 25, forwarding the caller's
                                    // Cookie header so that request carries the same session. The
                                    // name is URL-escaped, so "a b.pdf" becomes "a%20b.pdf".
                                    var request = Request.Scheme + "://" + Request.Host.Value;
                                    var filePath = $"{request}/CommonDocumentView/DocumentShow?code={providerAppointmentId}&flag=25&name={Uri.EscapeDataString(fileName)}";

                                    using var httpClient = new HttpClient();
                                    using var httpRequest = new HttpRequestMessage(HttpMethod.Get, filePath);
                                    httpRequest.Headers.TryAddWithoutValidation("Cookie", Request.Headers["Cookie"].ToString());
                                    using var httpResponse = await httpClient.SendAsync(httpRequest);
                                    // A non-success reply becomes FileNotFoundException, which
                                    // this row's catch logs.
                                    if (!httpResponse.IsSuccessStatusCode)
                                    {
                                        throw new FileNotFoundException($"The file '{fileName}' could not be retrieved from the central server.");
                                    }

                                    var fileBytes = await httpResponse.Content.ReadAsByteArrayAsync();
                                    var memoryStream = new MemoryStream(fileBytes);

                                    var formFiles = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
                                    {
                                        Headers = new HeaderDictionary(),
                                        ContentType = MimeTypes.GetMimeType(fileName)
                                    };
                                    formFilesList.Add(formFiles);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "Error processing File download.");
                            }
                        }
                        else
                        {
                            Log.Error("Invalid data row: OrgId, ProviderAppointmentId, or FileName is missing.");
                        }

                        // Get the employee and examination values from the row
                        string code1 = row["EmployeeCode"] != DBNull.Value ? Convert.ToString(row["EmployeeCode"]) : string.Empty;
                        employeeId = row["EmployeeId"] != DBNull.Value ? Convert.ToString(row["EmployeeId"]) : string.Empty;
                        string examinationTypeName = row["ExaminationTypeName"] != DBNull.Value ? Convert.ToString(row["ExaminationTypeName"]) : string.Empty;
                        string ExaminationTypeId = row["examinationTypeId"] != DBNull.Value ? Convert.ToString(row["examinationTypeId"]) : string.Empty;
                        string SetupId = row["SetupId"] != DBNull.Value ? Convert.ToString(row["SetupId"]) : string.Empty;


                        // Only rows whose file was fetched touch storage:
                        // DeleteDocumentForExamination first clears the old HistoryData files and
                        // records, then UploadDocument stores the new file. SetupId and EmployeeId
                        // must then be numeric. An empty value throws FormatException outside the
                        // per-file catch and ends the method.
                        if (formFilesList.Count > 0)
                        {
                            await DeleteDocumentForExamination(0, examinationTypeName, Convert.ToInt32(SetupId), Convert.ToInt64(employeeId), code1);
                            await _generalExaminationUpdateDB.UploadDocument(0, 0, ExaminationTypeId, SetupId, examinationTypeName, code1, "", false, "", formFilesList, 0, 0);
                        }
                        // The list is cleared after each row, so every upload carries only that
                        // row's file.
                        formFilesList.Clear();
                    }
                }
            }
        }

        // Deletes the files directly inside
        // wwwroot/Content/{orgId}/HistoryData/{examinationType}/{setupId}/{employeeCode}, then
        // removes the database records through DeleteDocumentFromAHCReportReviewAndExamination.
        // Status 1 means that call returned at least one table; 0 means it did not, or that an
        // exception occurred, including a path rejected by CombineWithinDirectory.
        public async Task<CommonDataOut> DeleteDocumentForExamination(long id, string examinationType, int setupId, long employeeId, string employeeCode)
        {
            try
            {
                Helper helper = new Helper(strConnectionString);
                var orgId = SecuritySession.UserProfile.OrgId;
                var uploadConfigName = helper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();

                // The three segments must stay inside HistoryData, so an employeeCode of "..\..\x"
                // resolves outside it and throws. This path is rooted at env.WebRootPath, unlike
                // the other local paths in this class.
                var directoryPath = CombineWithinDirectory(Path.Combine(env.WebRootPath, "Content", orgId.ToString(), "HistoryData"), Path.Combine(examinationType.ToString(), setupId.ToString(), employeeCode.ToString()));
                
                if (Directory.Exists(directoryPath))
                {
                    // Only files directly in the folder are deleted; subfolders and the folder
                    // itself remain.
                    string[] files = Directory.GetFiles(directoryPath);
                    foreach (string file in files)
                    {
                        System.IO.File.Delete(file);
                    }
                    Console.WriteLine($"Deleted all files in directory: {directoryPath}");
                }
                // The comparison is exact, so a null setting or any value other than "Azure" skips
                // the storage deletion. When it runs, it receives the full local path built above.
                if (uploadConfigName == "Azure")
                {
                    AzureStorageProvider.DeleteFile(directoryPath);
                }
                AHCCounsellingMaster _AHCMedicalExamination = new AHCCounsellingMaster
                {
                    Id = id,
                    EmployeeId = Convert.ToInt64(employeeId),
                    SetupId= setupId.ToString()
                };
                // Id, EmployeeId and SetupId identify which records the database call removes;
                // ProcessAppointmentFiles always passes Id 0.
                DataSet result = await _generalExaminationUpdateDB.DeleteDocumentFromAHCReportReviewAndExamination(_AHCMedicalExamination);
                if (result != null && result.Tables.Count > 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 1,
                        StatusMessage = "File deleted successfully"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "File deletion failed due to database operation."
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Error occurred during file deletion"
                };
            }
        }

        // Returns the review list for the provider appointment screen as a single table in a
        // DataSet, without reading any template files. An empty list still returns status 1, with
        // a table that has no columns.
        public async Task<CommonDataOut> GetTemplateReviewListForPorviderAppointScreen()
        {
            try
            {
                // Deserialize the incoming request body
                string requestBody;
                using (var sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var RequestParams = JsonConvert.DeserializeObject<TemplateReview>(requestBody.ToString());
                List<TemplateReview> dsResult = await templateReviewDB.GetTemplateReviewListAppscreen(RequestParams);
                DataSet masterDataSet = new DataSet("MasterDataSet");
                DataTable dataTable = ConvertListToDataTable(dsResult);
                // Append the converted DataTable to the master DataSet
                masterDataSet.Tables.Add(dataTable);
                return new CommonDataOut
                {
                    Data = masterDataSet.Tables[0] != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterDataSet)) : null,
                    StatusCode = masterDataSet.Tables[0] != null ? 1 : 0,
                    StatusMessage = masterDataSet.Tables[0] != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
