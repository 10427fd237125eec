/*
 * Serves document and incident-photo requests for the quick OPD screens, and builds the pathology
 * report shown when the approve button is clicked. Each action reads the whole JSON request body
 * into a dictionary and calls a data-access object. It returns a CommonDataOut whose Data is the
 * serialized result passed through EncryptAPIData_unicode, with StatusCode 1 or 0. The
 * "Utility.UploadConfiguration" setting ("Azure", "Different Drive" or "Local Drive") decides
 * where files live: blob storage through AzureStorageProvider, the folder in
 * appSettings:DocumentPath, or the web root. GetDocuments passes its rows to ViewDocument to add
 * file URLs, and ApproveBtnClicked fills a ReportDetail through GetReportDetailPathology and
 * GetShowReportId. Every action logs exceptions to Serilog and then returns the "Please try again"
 * response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using LordeFen.Infrastructure;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using MimeTypes = System.Net.Mime.MediaTypeNames;
using System.Configuration;


namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        #region
        /// <summary>
        /// Deletes one incident photo record by id. The body must contain "photoid". A missing key
        /// or a non-numeric value throws, and the catch turns that into the "Please try again"
        /// response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteIncidentPhoto()
        {        
            try
            {
                // Result is never reassigned, so the response reports Success whenever the delete
                // call returns without throwing.
                int Result = 1;  
                Dictionary<string, object> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // The values are typed as object, so Newtonsoft yields a long for a JSON
                    // number and a string for quoted text; Convert.ToInt32 below accepts both.
                    dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);

                }
                int photoid = Convert.ToInt32(dict["photoid"]);
                await _ExaminationDB.DeleteIncidentPhoto(photoid);

                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the photos for one accident. Where the list comes from depends on the upload
        /// configuration: database rows with blob URLs added, file names read from a folder, or the
        /// database rows unchanged for any other setting.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentPhotos()
        {
            try
            {
                Dictionary<string, object> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                }
                long AccidentId = Convert.ToInt64(dict["AccidentId"]);
                // Both permission flags come from the client and are passed straight to the data
                // layer, which uses them when selecting rows.
                bool ReadPermission = Convert.ToBoolean(dict["ReadPermission"]);
                bool DeletePermission = Convert.ToBoolean(dict["DeletePermission"]);
               
                DataSet ds = await _ExaminationDB.GetIncidentPhotos(AccidentId, ReadPermission, DeletePermission);

                // If the configuration value is null, ToString throws and the catch returns the
                // "Please try again" response.
                string configuration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                if (configuration == "Azure")
                {
                    // Azure branch: the first table gets an IncidentPhoto column holding a blob
                    // URL for each row's acc_name.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // The column has to exist before the loop can assign to it; adding it a
                        // second time to the same table would throw.
                        ds.Tables[0].Columns.Add("IncidentPhoto", typeof(string));
                        // Parses StorageConnection and creates the container if it does not exist
                        // yet, before any file URL is requested.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient CloudBlobclient = storageAccount.CreateCloudBlobClient();
                        var container = CloudBlobclient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();

                        string orgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            string name = ds.Tables[0].Rows[i]["acc_name"].ToString();
                            // Builds the blob path as Content/{org}/AccidentLog/{accident}/{file}.
                            // For example, org 5, accident 12 and name "a.jpg" give
                            // "Content/5/AccidentLog/12/a.jpg".
                            string AzureUrl = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/AccidentLog/" + AccidentId.ToString() + "/" + name);
                            ds.Tables[0].Rows[i]["IncidentPhoto"] = AzureUrl;
                        }
                    }
                }
                else if (configuration == "Different Drive")
                {
                    // Different Drive branch: the database result is dropped and replaced by a
                    // list of the file names found in the accident's folder. If the folder does
                    // not exist, an empty DataSet is serialized and the response still reports
                    // Success.
                    ds = new DataSet();
                    // For example, DocumentPath "D:/Docs", org 5 and accident 12 give
                    // "D:/Docs/5/AccidentLog/12/".
                    string BasePath = _Configuration["appSettings:DocumentPath"] + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/AccidentLog/" + AccidentId.ToString() + "/";
                    if (Directory.Exists(BasePath))
                    {
                        string[] Files = Directory.GetFiles(BasePath);
                        DataTable dt = new DataTable();
                        dt.Columns.Add("IncidentPhoto", typeof(string));
                        foreach (var f in Files)
                        {
                            // Only the bare file name is returned, not the full path on disk.
                            var FileName = Path.GetFileName(f);
                            DataRow dr = dt.NewRow();                                                        
                            dr["IncidentPhoto"] = FileName;
                            dt.Rows.Add(dr);                                                       
                        }
                        ds.Tables.Add(dt);
                        // The table is named "Table", so the serialized JSON carries the file list
                        // under the key "Table".
                        ds.Tables[0].TableName = "Table";
                    }
                }

                return new Core.Business.ClinicalInformationBE.CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists the documents attached to a record. The keys "etyp", "setup" and "code" are
        /// required. "Id" defaults to 0, "sourcetype" to "95", "ShowAllDocumentType" to 1 and
        /// "LocationId" to 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDocuments()
        {
            try
            {
                string? UploadConfiguration = string.Empty;
                Dictionary<string, string> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // Here every value is deserialized as a string, so a JSON number or boolean in
                    // the body is converted to text first.
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }
                long Id = dict.ContainsKey("Id") ? Convert.ToInt64(dict["Id"]) : 0;
                int sourceId = Convert.ToInt32(dict["etyp"]);
                int setupId = Convert.ToInt32(dict["setup"]);
                string code = dict["code"];
                string sourceType = dict.ContainsKey("sourcetype") ? dict["sourcetype"] : "95";
                short showAllDocType = dict.ContainsKey("ShowAllDocumentType") ? Convert.ToInt16(dict["ShowAllDocumentType"]) : Convert.ToInt16(1);
                int locationId = dict.ContainsKey("LocationId") ? Convert.ToInt32(dict["LocationId"]) : 0;

                // Reads the upload configuration for the controller's cOrgId with a second
                // argument of 0. The result goes both to the query and to ViewDocument.
                UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId,0,"Utility.UploadConfiguration");
                DataSet ds = await _OPDQuickDB.GetDocuments(sourceId, setupId, code, sourceType, cOrgId, UploadConfiguration, Id, showAllDocType,locationId);

                // ViewDocument is called only when the first table has rows, so an empty result
                // skips the column work.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    ds = ViewDocument(ds, UploadConfiguration);
                }

                return new Core.Business.ClinicalInformationBE.CommonDataOut()
                {
                    Data = (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0) ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])) : "",
                    StatusCode = (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };               

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Loads the same document list as GetDocuments, using the same keys and defaults. It then
        /// deletes each listed record and its stored file. Once the loop completes, the response
        /// always reports Success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteOpdIdZeroDocuments()
        {
            try
            {
                string UploadConfiguration = string.Empty;
                Dictionary<string, string> dict;

                // Read body
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }

                long Id = dict.ContainsKey("Id") ? Convert.ToInt64(dict["Id"]) : 0;
                int sourceId = Convert.ToInt32(dict["etyp"]);
                int setupId = Convert.ToInt32(dict["setup"]);
                string code = dict["code"];
                string sourceType = dict.ContainsKey("sourcetype") ? dict["sourcetype"] : "95";
                short showAllDocType = dict.ContainsKey("ShowAllDocumentType") ? Convert.ToInt16(dict["ShowAllDocumentType"]) : Convert.ToInt16(1);
                int locationId = dict.ContainsKey("LocationId") ? Convert.ToInt32(dict["LocationId"]) : 0;

                // The same configuration value selects both the base path here and the storage
                // branch further down.
                UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId,0,"Utility.UploadConfiguration");
                DataSet ds = await _OPDQuickDB.GetDocuments(
    sourceId, setupId, code, sourceType, cOrgId, UploadConfiguration, Id, showAllDocType,locationId);

                int orgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

                string basePath;
                // Only "Different Drive" uses the configured document folder. Local Drive, Azure
                // and any other value start from "~/Content/".
                if (UploadConfiguration == "Local Drive")
                    basePath = "~/Content/";
                else if (UploadConfiguration == "Different Drive")
                    basePath = _Configuration["appSettings:DocumentPath"] + "/";
                else
                    basePath = "~/Content/";


                // A file whose extension is on this list is left in storage, but its database
                // record is still deleted, because deleteDocs runs before this check.
                string[] blockedExtensions = { "aspx", "config", "ashx", "js", "css", "ascx", "master", "rpt", "rdlc", "cs", "dll", "asax", "xsd" };
                foreach (DataRow item in ds.Tables[0].Rows)
                {
                    string title = Convert.ToString(item["Title"]);
                    int id = Convert.ToInt32(item["HDId"]);
                    string setupid = Convert.ToString(setupId);
                    string opdIdStr = Convert.ToString(item["OpdId"]);
                    string codeStr = Convert.ToString(item["Code"]);
                    string name = Convert.ToString(item["name"]);

                    // Removes the record for every row, whether or not the row has a file name.
                    var result = await _OPDQuickDB.deleteDocs(id, sourceType);

                    if (!string.IsNullOrEmpty(name))
                    {
                        // The text after the last dot is taken as the extension. A name with no
                        // dot yields the whole name, which is then compared against the list.
                        string ext = name.Split('.').Last();
                        if (!blockedExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
                        {
                            long opdId = 0;
                            // If OpdId is empty or not a number, TryParse leaves opdId at 0, and
                            // the path uses the row's Code instead.
                            long.TryParse(opdIdStr, out opdId);

                            // Example: basePath "~/Content/", org 3, title "Lab", setup 7, opdId 0
                            // and code "C1" with name "x.pdf" give
                            // "~/Content/3/HistoryData/Lab/7/C1/x.pdf". With opdId 15, the "C1"
                            // segment becomes "15".
                            string path = opdId > 0 ? $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{opdId}/{name}" : $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{codeStr}/{name}";

                            // Every value other than the exact text "Azure", including null,
                            // deletes from the file system.
                            if (UploadConfiguration != "Azure")
                            {
                                // The "local drive" comparison ignores case. Any other non-Azure
                                // value resolves against appSettings:DocumentPath.
                                string basePathRoot = (UploadConfiguration?.ToLower() == "local drive") ? this.Environment.WebRootPath : this._Configuration["appSettings:DocumentPath"];
                                // Strips the leading "~" and "/" and switches to the platform
                                // separator. For example, "~/Content/3/HistoryData/..." becomes
                                // WebRootPath joined with "Content/3/HistoryData/...".
                                string fileToDelete = Path.Combine(basePathRoot, path.TrimStart('~', '/').Replace("/", Path.DirectorySeparatorChar.ToString()));



                                // A file that is already gone is skipped silently, and the loop
                                // continues with the next row.
                                if (System.IO.File.Exists(fileToDelete))
                                {
                                    System.IO.File.Delete(fileToDelete);
                                }
                            }
                            else
                            {
                                CommonController commCont = new CommonController(strConnectionString, _context, _Configuration, Environment);
                                // The blob is deleted using the same path string built above.
                                AzureStorageProvider.DeleteFile(path);

                            }
                        }
                    }
                }
                long Result = 1;
                    
                return new Core.Business.ClinicalInformationBE.CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut GetConfiguration()
        {
            Core.Business.ClinicalInformationBE.CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string configuration = string.Empty;
                // The setting is read twice: once here to test for null, and again to take its
                // value.
                if (LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                {
                    configuration = "Local Drive";
                }
                else
                {
                    configuration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }

                if (!string.IsNullOrEmpty(configuration))
                {
                    commonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(configuration));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns a blob URL for one stored document. "MainType", "SetupId", "Code" and "Title"
        /// are required in the body. Any of them containing a "." or ".." path segment gets the
        /// same reply as a missing file.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAzureFile()
        {
            Core.Business.ClinicalInformationBE.CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);                    
                }
                string MainType = Convert.ToString(dict["MainType"]);
                string SetupId = Convert.ToString(dict["SetupId"]);
                string Code = Convert.ToString(dict["Code"]);
                string Title = Convert.ToString(dict["Title"]);

                // The check runs before the values are joined into the blob path, so no segment
                // can step outside the organisation's HistoryData folder.
                if (HasRelativeSegment(MainType) || HasRelativeSegment(SetupId) || HasRelativeSegment(Code) || HasRelativeSegment(Title))
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient CloudBlobclient = storageAccount.CreateCloudBlobClient();
                var container = CloudBlobclient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();

                string orgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                // For example, org 3, MainType "Lab", SetupId "7", Code "C1" and Title "x.pdf"
                // give "Content/3/HistoryData/Lab/7/C1/x.pdf".
                string AzureUrl = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/HistoryData/" + MainType + "/" + SetupId + "/" + Code + "/" + Title);
                // An empty URL from the provider is reported as "No record found!!!" rather than
                // as an error.
                if(!string.IsNullOrEmpty(AzureUrl))
                {
                    commonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AzureUrl));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }                
            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reports whether a value contains a "." or ".." segment. Null or empty input returns
        /// false.
        /// </summary>
        private static bool HasRelativeSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            // Percent-encoding is undone first, both slash kinds split segments, and each segment
            // is trimmed before comparing. For example, "a/%2E%2E/b" becomes "a/../b" and returns
            // true, as does "a\ .. \b".
            return Uri.UnescapeDataString(value).Split('/', '\\').Any(s => s.Trim() == "." || s.Trim() == "..");
        }

        /// <summary>
        /// Adds a DocumentURL column and fills it for every row, choosing the URL form from the
        /// configuration. The column is added to the table looked up by the name "Table", while
        /// rows are read from Tables[0]. So the first table must carry that name, or the lookup is
        /// null, or the rows lack the column.
        /// </summary>
        private DataSet ViewDocument(DataSet ds, string Configuration)
        {
            // Locate the dataset table
            DataTable dt = ds.Tables["Table"];
            dt.Columns.Add("DocumentURL", typeof(string));
            DataTable parentTable = ds.Tables[0];

            foreach (DataRow row in parentTable.Rows)
            {
                long opdId;

                // check if OpdId is non-null, non-zero
                if (row.Table.Columns.Contains("OpdId") && row["OpdId"] != DBNull.Value
                    && long.TryParse(row["OpdId"].ToString(), out opdId) && opdId > 0)
                {
                    // OPD cases
                    if (Configuration == null || Configuration == "Local Drive")
                    {
                        row["DocumentURL"] = this._context.HttpContext.Request.Scheme + "://" + this._context.HttpContext.Request.Host.ToString()
                            + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString()
                            + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else if (Configuration == "Different Drive")
                    {
                        // Different Drive URLs are the DocumentPath text followed by "/Content/"
                        // and the same folder segments.
                        row["DocumentURL"] = _Configuration["appSettings:DocumentPath"] + "/Content/" + cOrgId.ToString()
                            + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else
                    {
                        // Any configuration other than null, "Local Drive" or "Different Drive",
                        // including "Azure", gets a blob URL from AzureStorageProvider.
                        row["DocumentURL"] = AzureStorageProvider.GetAzureFile("Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString());
                    }
                }
                else
                {
                    // Non-OPD cases
                    if (Configuration == null || Configuration == "Local Drive")
                    {
                        // Same absolute URL form as the OPD case, with Code in place of OpdId. For
                        // example, Code "C1" gives ".../Lab/7/C1/x.pdf".
                        row["DocumentURL"] = this._context.HttpContext.Request.Scheme + "://" + this._context.HttpContext.Request.Host.ToString()
                            + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString()
                            + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else if (Configuration == "Different Drive")
                    {
                        row["DocumentURL"] = _Configuration["appSettings:DocumentPath"] + "/Content/" + cOrgId.ToString()
                            + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else
                    {
                        row["DocumentURL"] = AzureStorageProvider.GetAzureFile("Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString());
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Saves a remark for a record. The keys "Id", "TypeId" and "Remark" are required. TypeId
        /// must fit in a short, or Convert.ToInt16 throws.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveRemark()
        {
            try
            {
                Dictionary<string, string> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }
                long Id = Convert.ToInt64(dict["Id"]);
                short TypeId = Convert.ToInt16(dict["TypeId"]);
                string Remark = dict["Remark"];

                DataSet ds = await _OPDQuickDB.SaveRemark(Id, Remark, TypeId);

                return new Core.Business.ClinicalInformationBE.CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0].Rows.Count == 0 ? (object)"" : ds.Tables[0])),
                    StatusCode = ds.Tables[0].Rows.Count != 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count != 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds and returns the pathology report details for an employee and date range. The date
        /// keys must be present, and an empty value means today.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ApproveBtnClicked()
        {
            try
            {
                Dictionary<string, string> dict;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                }
                string EmployeeCode = dict["EmployeeCode"];
                string ParticipantSourceTypeId = dict["ParticipantSourceTypeId"];
                // The default date is in yyyy-MM-dd form, for example "2024-03-05", which the
                // report parameters receive unchanged.
                string FromDate = dict["FromDate"] == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : dict["FromDate"];
                string ToDate = dict["ToDate"] == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : dict["ToDate"];

                LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail();
                // Fills ReportDetailData in place. ViewMode is set after this call and before
                // GetReportDetail.
                await GetReportDetailPathology(ReportDetailData, EmployeeCode, FromDate, ToDate, ParticipantSourceTypeId);

                // A true "sCommon.IsShowReportInPDF" setting renders the report as a PDF; any
                // other value renders it on screen.
                bool isShowReportInPDF = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The report id set by GetShowReportId is passed again here as an int, next to the
                // detail object.
                var ShowReportDetail = await common.GetReportDetail(ReportDetailData, Convert.ToInt32(ReportDetailData.Id));

                return new Core.Business.ClinicalInformationBE.CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ShowReportDetail)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new Core.Business.ClinicalInformationBE.CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Fills the caller's ReportDetail with one stored procedure,
        /// [sExamination].[pRptPathology], its parameters, the PathologyList dataset type, a
        /// portrait layout, and the session user as PrintedBy.
        /// </summary>
        private async Task GetReportDetailPathology(LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData,string EmployeeCode,string FromDate,string ToDate,string ParticipantSourceTypeId)
        {
            // The store location, like the printing user, comes from the session profile and not
            // from the request.
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

            // A new SProc list is created, so any procedures already on the object are discarded.
            reportDetailData.SProc = new List<ReportSProc>();
            var ReportSProcData = new ReportSProc();
            reportDetailData.Id = await GetShowReportId();
            reportDetailData.DataSetName = "PathologyList";
            ReportSProcData.Name = "[sExamination].[pRptPathology]";
            ReportSProcData.TableName = "pRptPathology";
            // The request's employee code, dates and participant source type become the procedure
            // parameters.
            ReportSProcData.Parameters = await GetParametersPathology(EmployeeCode,FromDate,ToDate,ParticipantSourceTypeId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PathologyList);
            reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.Default;
            reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
        }

        /// <summary>
        /// Finds the report id for report format group 12 at the session user's location and store
        /// location by calling common.GetReportId.
        /// </summary>
        private async Task<int> GetShowReportId()
        {
            int ShowReportId = 0;
            // The group id is fixed at 12, so the condition below is true and common.GetReportId
            // supplies the id.
            short ReportFormatGroupId = 12;
            int StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

            var ReportFormatGroupMaster = new ReportFormatGroupMaster();
            // The location ids are converted to text and parsed back into int. A value outside the
            // int range throws there.
            ReportFormatGroupMaster.LocationId = int.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString());
            ReportFormatGroupMaster.StoreLocationId = int.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString());
            ReportFormatGroupMaster.ReportFormatGroupId = ReportFormatGroupId;
            ShowReportId = ReportFormatGroupId > 0 ? await common.GetReportId(ReportFormatGroupMaster)
             : 10128;

            return ShowReportId;
        }
        #endregion
    }
}
