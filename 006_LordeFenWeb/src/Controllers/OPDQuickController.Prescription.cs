/*
 * Exposes POST endpoints that read a raw request body, call the OPD and utility data layers, and
 * reply with a CommonDataOut whose Data is the result serialized to JSON and then encrypted with
 * Common.EncryptAPIData_unicode. Every endpoint except the upload logs any exception and returns
 * StatusCode 0 with a generic message. The two removal endpoints call the data layer first and
 * then delete the matching document files. The files are removed from the web root, from the
 * configured document folder or from Azure storage, depending on the user configuration value
 * Utility.UploadConfiguration. The upload endpoint either stores new files after matching the user
 * to the employee, or edits existing document details by group id.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System.Configuration;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using ConfigurationManager = System.Configuration.ConfigurationManager;
namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Takes a JSON Examination object as the body and returns the integer from the data layer,
        /// encrypted in Data. A body of "null" replaces the empty Examination with null before the
        /// call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteEmployeeRX()
        {
            CommonDataOut commonDataOutObj;
            Examination Examinationobj = new Examination();
            try
            {
                int deleteExaminationResult;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var json = result;
                    Examinationobj = JsonConvert.DeserializeObject<Examination>(json);
                }
                // Any exception from reading, deserializing or this call lands in the catch, so
                // the caller sees only StatusCode 0 and "Please try again".
                int result1 = await _OPDQuickDB.DeleteEmployeeRX(Examinationobj);
                deleteExaminationResult = result1;
                commonDataOutObj = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(deleteExaminationResult)) };
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The body must be a JSON string literal, not an object; for example, the body "\"abc\""
        /// yields abc, which is passed on unchanged. An object body makes
        /// DeserializeObject&lt;string&gt; throw, and the request ends with StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeePrescription()
        {
            CommonDataOut commonDataOutObj;
            string Examinationobj = string.Empty;
            try
            {
                long saveEmployeePrescriptionResult;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var json = result;
                    Examinationobj = JsonConvert.DeserializeObject<string>(json);
                }
                long result1 = await _OPDQuickDB.SaveEmployeePrescription(Examinationobj);
                saveEmployeePrescriptionResult = result1;
                commonDataOutObj = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(saveEmployeePrescriptionResult)) };
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Takes a posted CommonUtility object and returns a boolean from the utility data layer,
        /// serialized as true or false before encryption.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckForReferalIntigrity()
        {
            CommonDataOut commonDataOutObj;
            CommonUtility commonUtilityObj = new CommonUtility();
            try
            {
                bool checkResult;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var json = result;
                    commonUtilityObj = JsonConvert.DeserializeObject<CommonUtility>(json);
                }
                bool result1 = await commonUtilityDB.CheckForReferalIntigrity(commonUtilityObj);
                checkResult = result1; 
                commonDataOutObj = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(checkResult)) };
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Takes a posted Examination and returns a double from the data layer; the number is
        /// serialized and encrypted as it is, with no conversion to a date here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOpdCreatedDateTime()
        {
            CommonDataOut commonDataOutObj;
            Examination Examinationobj = new Examination();
            try
            {
                double valueOut;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var json = result;
                    Examinationobj = JsonConvert.DeserializeObject<Examination>(json);
                }
                double result1 = await _OPDQuickDB.GetOpdCreatedDateTime(Examinationobj);
                valueOut = result1;            
                commonDataOutObj = new CommonDataOut { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(valueOut)) };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Removes an OPD quick entry by SourceId. It then walks the document rows from
        /// GetDocuments, calling deleteDocs for each row and removing its stored file.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RemoveOpdQuick()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                long result = 0;
                Dictionary<string, object> values;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonData = await sr.ReadToEndAsync();
                    values = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                }

                // SourceId, SetupId, EmployeeCode and ParticipantSourceTypeId must all be present.
                // A missing key throws KeyNotFoundException, and a JSON null under EmployeeCode
                // throws on ToString; both end with StatusCode 0.
                long Sourceid = Convert.ToInt64(values["SourceId"]);
                int SetupId = Convert.ToInt32(values["SetupId"]);
                string code = values["EmployeeCode"].ToString();
                string ParticipantSourceTypeId = values["ParticipantSourceTypeId"].ToString();
                // A missing configuration value gives null here. Null then takes the default base
                // path below and, later, the DocumentPath root rather than the web root.
                string uploadConfig = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                Int16 ShowAllDocumentType = 0;
                int LocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;

                // The entry is removed before the documents are listed. Result is later set to 1,
                // so the reply reports success whenever no exception occurs, whatever this call
                // returns.
                result = await _OPDQuickDB.RemoveOpdQuick(Sourceid);
                DataSet ds = await _OPDQuickDB.GetDocuments(8, SetupId, code, ParticipantSourceTypeId, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, uploadConfig, Sourceid, ShowAllDocumentType, LocationId);
                int orgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

                string basePath;
                // Only "Different Drive" changes the base path, to appSettings:DocumentPath plus a
                // slash. "Local Drive", "Azure" and any other value, including null, use
                // "~/Content/"; the match is case-sensitive.
                switch (uploadConfig)
                {
                    case "Local Drive":
                        basePath = "~/Content/";
                        break;
                    case "Different Drive":
                        basePath = _Configuration["appSettings:DocumentPath"] + "/";
                        break;
                    case "Azure":
                        basePath = "~/Content/";
                        break;
                    default:
                        basePath = "~/Content/";
                        break;
                }
                // Files with these extensions stay on disk, although their rows still go through
                // deleteDocs. The check below ignores case, so "web.CONFIG" is kept too.
                string[] blockedExtensions = new[] {
            "aspx", "config", "ashx", "js", "css", "ascx", "master", "rpt", "rdlc",
            "cs", "dll", "asax", "xsd"
        };

                // A null DataSet, no tables or an empty first table skip all file work, and the
                // method still reports success.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        string title = Convert.ToString(row["Title"]);
                        int hdId = Convert.ToInt32(row["HDId"]);
                        string setupid = Convert.ToString(SetupId);
                        string opdIdStr = Convert.ToString(row["OpdId"]);
                        string codeStr = Convert.ToString(row["Code"]);
                        string name = Convert.ToString(row["name"]);

                        // deleteDocs runs for every row before the name and extension checks, so
                        // rows with an empty name or a blocked extension still reach it.
                        DataSet deleteDocument = await _OPDQuickDB.deleteDocs(hdId, ParticipantSourceTypeId);
                         
                        if (!string.IsNullOrEmpty(name))
                        {
                            // The extension is the text after the last dot. For example,
                            // "scan.v2.PDF" gives "PDF", and a name with no dot, such as "scan",
                            // gives the whole name.
                            string fileExtension = name.Split('.').Last();

                            if (!blockedExtensions.Contains(fileExtension, StringComparer.OrdinalIgnoreCase))
                            {
                                long opdId = 0;
                                // An OpdId that is empty or not numeric leaves opdId at 0, which
                                // selects the folder named by the row's Code.
                                long.TryParse(opdIdStr, out opdId);

                                // For example, base "~/Content/", org 3, title "Lab", setup 5 and
                                // opdId 42 with name "x.pdf" give
                                // "~/Content/3/HistoryData/Lab/5/42/x.pdf". With opdId 0, the
                                // row's Code replaces 42.
                                string remotePath =
                                    opdId > 0
                                        ? $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{opdId}/{name}"
                                        : $"{basePath}{orgId}/HistoryData/{title}/{setupid}/{codeStr}/{name}";

                                if (uploadConfig != "Azure")
                                {
                                    // This test lowercases first, so "LOCAL DRIVE" misses the
                                    // case-sensitive switch but still uses WebRootPath here, and
                                    // gets the same "~/Content/" base from the default branch.
                                    string rootPath = uploadConfig?.ToLower() == "local drive"
                                   ? Environment.WebRootPath
                                   : _Configuration["appSettings:DocumentPath"];


                                    // Leading tildes and slashes are trimmed and each "/" becomes
                                    // the platform separator. The example path thus becomes
                                    // Content, 3, HistoryData, Lab, 5, 42, x.pdf joined under
                                    // rootPath.
                                    string fullPath = System.IO.Path.Combine(
                                        rootPath,
                                        remotePath.TrimStart('~', '/')
                                            .Replace("/", System.IO.Path.DirectorySeparatorChar.ToString())
                                    );

                                    // A file that is already gone is skipped without error, so it
                                    // does not fail the request.
                                    if (System.IO.File.Exists(fullPath))
                                    {
                                        System.IO.File.Delete(fullPath);
                                    }
                                }
                                else
                                {
                                    CommonController common = new CommonController(strConnectionString, _context, _Configuration, Environment);
                                    // In the Azure case, the "~/Content/"-based path is passed to
                                    // AzureStorageProvider.DeleteFile unchanged, with no trimming
                                    // or separator change.
                                    AzureStorageProvider.DeleteFile(remotePath);
                                }
                            }
                        }
                    }
                }
                result = 1;
                commonDataOutObj = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result > 0 ? 1 : 0, StatusMessage = result > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Deletes one document. The body supplies documentId, sourcetype and an optional OpdId;
        /// deleteDocs returns the document's row, and the row's stored file is then removed.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> deleteDocs()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                Dictionary<string, object> values;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var result2 = await sr.ReadToEndAsync();
                    var json = result2;
                    values = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                }
                int result = 0;
                int documentId = 0;
                // documentId and sourcetype are required keys; a missing key throws and the
                // request ends with StatusCode 0.
                documentId = Convert.ToInt32(values["documentId"]);
                string sourcetype = Convert.ToString(values["sourcetype"]);
                // A missing or null OpdId gives 0, which puts the path under the row's Code
                // folder. Here OpdId comes from the body, whereas RemoveOpdQuick reads it from
                // each row.
                long OpdId = values.ContainsKey("OpdId") && values["OpdId"] != null? Convert.ToInt64(values["OpdId"]):0;
                DataSet ds = await _OPDQuickDB.deleteDocs(documentId,sourcetype);
                int orgid = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

                // The first row of the first table must exist. An empty result throws
                // IndexOutOfRangeException, and the request ends with StatusCode 0 and "Please try
                // again".
                string Title = ds.Tables[0].Rows[0]["Title"].ToString();
                string setupid = ds.Tables[0].Rows[0]["setupid"].ToString();
                string code = ds.Tables[0].Rows[0]["Code"].ToString();
                string name = ds.Tables[0].Rows[0]["name"].ToString();
                string basePath = "~/Content/";
                string uploadConfig = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();

                switch (uploadConfig)
                {
                    case "Local Drive":
                        basePath = "~/Content/";
                        break;
                    case "Different Drive":
                        basePath = _Configuration["appSettings:DocumentPath"] + "/";
                        break;
                    case "Azure":
                        basePath = "~/Content/";
                        break;
                    default:
                        basePath = "~/Content/";
                        break;
                }

                string fileExtension = name.Split('.').Last();

                string path = "";
                if (OpdId > 0)
                {
                    path = $"{basePath}{orgid}/HistoryData/{Title}/{setupid}/{OpdId}/{name}";
                }
                else
                {
                    path = $"{basePath}{orgid}/HistoryData/{Title}/{setupid}/{code}/{name}";
                }
                var blockedExtensions = new[] {
                        "aspx", "config", "ashx", "js", "css", "ascx", "master",
                        "rpt", "rdlc", "cs", "dll", "asax", "xsd"
                    };

                // A blocked extension returns StatusCode 0, with encrypted 0 in Data and "No
                // record found!!!". deleteDocs has already run by then, so only the file removal
                // is skipped.
                if (blockedExtensions.Contains(fileExtension, StringComparer.OrdinalIgnoreCase))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(0)),
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }


                if (uploadConfig != "Azure")
                {
                    string rootPath = uploadConfig?.ToLower() == "local drive"
                  ? Environment.WebRootPath
                  : _Configuration["appSettings:DocumentPath"];

                    string fullPath = System.IO.Path.Combine(
                        rootPath,
                        path.TrimStart('~', '/')
                            .Replace("/", System.IO.Path.DirectorySeparatorChar.ToString())
                    );

                    if (System.IO.File.Exists(fullPath))
                    {
                        System.IO.File.Delete(fullPath);
                    }

                }
                else
                {
                    CommonController common = new CommonController(strConnectionString, _context, _Configuration, Environment);
                    AzureStorageProvider.DeleteFile(path);
                }

                // Result is fixed at 1 at this point, so this line always yields StatusCode 1 and
                // "Success".
                result = 1;
                commonDataOutObj = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result > 0 ? 1 : 0, StatusMessage = result > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Reads a multipart form. Without GroupId, it uploads the posted files for EmployeeId once
        /// the signed-in user and that employee match a row in ssecurity.tuser. With GroupId, it
        /// sends EmployeeId, OrgId and Title to EditDocumentDetails and uploads nothing.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadReportButtonClick()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UploadEmployeeMedicalDocumentIn DocumentInObj = new UploadEmployeeMedicalDocumentIn();
            List<UploadEmployeeMedicalDocumentOut> DocumentOutObj = new List<UploadEmployeeMedicalDocumentOut>();
            try
            {
                IFormCollection form = await HttpContext.Request.ReadFormAsync();
                string query;
                string result;
                string Code;
                string message;
                if (string.IsNullOrEmpty(form["GroupId"]))
                {
                    // The count is nonzero only when a tuser row has the UserId claim as id and
                    // the form's EmployeeId as Sourceid. A missing claim or EmployeeId is sent as
                    // "0", and both values go in as NVarChar parameters.
                    query = "select count(*) from ssecurity.tuser where id = @ruserId and Sourceid = @rEmployeeId";
                    result = clConnObj.pQueryScalarSQL(query,
                       clConnObj.GetSqlParam("@ruserId", SqlDbType.NVarChar, !string.IsNullOrEmpty(User.FindFirst("UserId")?.Value) ? User.FindFirst("UserId").Value : "0"), clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, !string.IsNullOrEmpty(form["EmployeeId"]) ? form["EmployeeId"].ToString() : "0"));
                    // A blank or zero count sets 403 in both the body and the HTTP response before
                    // any file is read.
                    if (string.IsNullOrEmpty(result.Trim()) || result.ToString() == "0")
                    {
                        commonDataOutObj.StatusCode = 403;
                        commonDataOutObj.StatusMessage = "Unauthorized Access";
                        _context.HttpContext.Response.StatusCode = 403;
                        return commonDataOutObj;
                    }


                    // An EmployeeId or OrgId that is present but not numeric throws
                    // FormatException, and the catch then returns StatusCode -1.
                    DocumentInObj.EmployeeId = string.IsNullOrEmpty(form["EmployeeId"]) ? 0 : Convert.ToInt64(form["EmployeeId"]);
                    DocumentInObj.OrgId = string.IsNullOrEmpty(form["OrgId"]) ? 0 : Convert.ToInt32(form["OrgId"]);

                    DocumentInObj.Title = form["Title"];

                    DocumentInObj.FileListIn = new List<IFormFile>(form.Files);
                    if (DocumentInObj.FileListIn != null && DocumentInObj.FileListIn.Count > 0)
                    {
                        // The request headers are overwritten and read straight back to load
                        // configuration. OrgId comes from cOrgId, not from the form's OrgId, and
                        // the location ids come from the form, defaulting to "0".
                        _context.HttpContext.Request.Headers["OrgId"] = cOrgId.ToString();
                        _context.HttpContext.Request.Headers["UserId"] = !string.IsNullOrEmpty(User.FindFirst("UserId")?.Value) ? User.FindFirst("UserId").Value : "0";
                        _context.HttpContext.Request.Headers["LocationId"] = !string.IsNullOrEmpty(form["LocationId"]) ? form["LocationId"].ToString() : "0";
                        _context.HttpContext.Request.Headers["StoreLocationId"] = !string.IsNullOrEmpty(form["StoreLocationId"]) ? form["StoreLocationId"].ToString() : "0";
                        SecurityCommonFunctionsDB securityCommonFunctionsDBObj = new SecurityCommonFunctionsDB(strConnectionString, _context);
                        Dictionary<string, string> GetConfigurationValueKeys = securityCommonFunctionsDBObj.ConfigurationValueList(Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"]), Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"]), Convert.ToInt32(_context.HttpContext.Request.Headers["LocationId"]), Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"]));
                        // The session configuration list is replaced with the loaded values before
                        // UploadDocument runs in this request.
                        LordeFen.SessionHelper.SecuritySession.ConfigurationItemList = GetConfigurationValueKeys;

                        // Code is the local time to the second as 14 digits, so two uploads in the
                        // same second get the same Code.
                        Code = DateTime.Now.ToString("yyyyMMddHHmmss");
                        var postObj = await commonDocumentUpload.UploadDocument(0, 7, DocumentInObj.Title, DocumentInObj.EmployeeId.ToString(), Code, null, null, false, null, DocumentInObj.FileListIn);
                        dynamic response = postObj;
                        // The upload reports its outcome through the session key StatusCode. The
                        // key is read and then removed, so a later request does not see this
                        // value.
                        var statusCode = _context.HttpContext.Session.GetInt32("StatusCode");
                        message = statusCode.ToString();
                        _context.HttpContext.Session.Remove("StatusCode");


                        // Any value other than "200" is returned as both Data and StatusCode. If
                        // the key was never set, message is empty, Convert.ToInt32 throws, and the
                        // catch returns -1.
                        if (message != "200")
                        {
                            return new CommonDataOut { Data = message, StatusCode = Convert.ToInt32(message), StatusMessage = "Something went wrong" };
                        }

                        var itemList1 = new List<UploadEmployeeMedicalDocumentOut>();

                        // response.Value is read dynamically and each item is cast to
                        // UploadEmployeeMedicalDocumentOut. An item of another type throws and
                        // ends in the catch.
                        foreach (dynamic item in response.Value)
                        {
                            UploadEmployeeMedicalDocumentOut resultOut = (UploadEmployeeMedicalDocumentOut)item;
                            DocumentOutObj.Add(resultOut);
                        }
                    }
                    else
                    {
                        // A form with no files returns -101 before any configuration or header
                        // change.
                        commonDataOutObj.StatusCode = -101;
                        commonDataOutObj.StatusMessage = "File is not selected";
                        return commonDataOutObj;
                    }
                    // An upload that yields no items returns StatusCode 3 with no Data.
                    if (DocumentOutObj == null || DocumentOutObj.Count <= 0)
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "No Record Found";
                        return commonDataOutObj;
                    }
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DocumentOutObj));
                }
                else
                {
                    // This path reads no files and sets no headers. Only EmployeeId, OrgId and
                    // Title go to EditDocumentDetails, with GroupId as text.
                    UploadEmployeeMedicalDocumentIn DocObj = new UploadEmployeeMedicalDocumentIn();
                    DocObj.EmployeeId = string.IsNullOrEmpty(form["EmployeeId"]) ? 0 : Convert.ToInt64(form["EmployeeId"]);
                    DocObj.OrgId = string.IsNullOrEmpty(form["OrgId"]) ? 0 : Convert.ToInt32(form["OrgId"]);
                    DocObj.Title = form["Title"];
                    int outputResult = await medicalDetailService.EditDocumentDetails(DocObj, form["GroupId"].ToString());

                    // A positive result is success and -1 maps to -1. Zero or any other negative
                    // value maps to 3, "Not Found". No Data is set on this path.
                    if (outputResult > 0)
                    {
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                    }
                    else if (outputResult == -1)
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "Not Found";
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other endpoints, failures here return -1 with the administrator
                // message instead of 0.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";

                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
    }
}
