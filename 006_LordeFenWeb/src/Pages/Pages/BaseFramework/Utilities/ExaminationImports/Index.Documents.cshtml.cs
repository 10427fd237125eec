/*
 * Razor Page handlers for the examination import utility, each answering with JSON. The
 * UploadConfiguration setting picks the file store: null or "Local Drive" means the web root's
 * Content folder, "Different Drive" means DocumentPath, and any other value maps to flag 3, with
 * the delete handler using blob storage only for the exact value "Azure". The import handler
 * expects the session key "ImagePath" to hold the workbook's path relative to the web root. It
 * validates the workbook, imports it, archives a copy through the document upload service and then
 * deletes the file.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Formats.Asn1;
using System.Text;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Fetches the sheet data for one import request as a single text value from a stored
        /// procedure. The storage mode and the user's org and store location are passed along with
        /// it.
        /// </summary>
        public async Task<JsonResult> OnGetImportDocumentSheets(Int64 ExpId)
        {
            string strData = "";

            try
            {
                // A denied view permission does not end the request here; the boolean is only
                // forwarded to the procedure as @readpermission.
                var b = SecurityHelper.IsTaskPermissionAllowed(TaskId.Utilities.ImportExamination, PermissionType.Views);

                string vrConfiguration = "";

                // Same mapping as the delete handler: null or "Local Drive" gives "1", "Different
                // Drive" gives "2", and anything else, such as "Azure", gives "3".
                if (UploadConfiguration == null)
                {
                    vrConfiguration = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    vrConfiguration = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    vrConfiguration = "2";
                }
                else
                {
                    vrConfiguration = "3";
                }

                // The scalar result is returned unchanged as the JSON value, so the client must
                // parse whatever text the procedure produces.
                strData = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetImportExaminationAllSheets]", System.Data.CommandType.StoredProcedure,
                                       clConnObj.GetSqlParam("@ReqId", System.Data.SqlDbType.BigInt, ExpId.ToString()),
                                                       clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, b.ToString()),
                                                       clConnObj.GetSqlParam("@rConfVal", System.Data.SqlDbType.Int, 4, vrConfiguration.ToString()),

                                                       clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                                       clConnObj.GetSqlParam("@StoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString())


                                                       );



            }
            catch (Exception ex)
            {
                // On any failure strData is still empty, so the caller receives an empty string
                // instead of an error status.
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(strData);
        }
        /// <summary>
        /// Returns what AzureStorageProvider gives for an examination template blob stored under
        /// the current org. It returns 0 if the title is rejected or any step throws.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {

            try
            {

                var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference("lordefencontainer");
                // The container is created if missing before the blob is looked up, so a fresh
                // storage account does not fail here.
                container.CreateIfNotExists();
                var OrgId = SecuritySession.UserProfile.OrgId;
                // Titles containing '/' or '\', or equal to "." or "..", are refused so the path
                // cannot leave the org's template folder; 0 is the same marker the catch returns.
                if (!IsPlainFileName(Title))
                {
                    return new JsonResult(0);
                }
                // For OrgId 5 and Title "exam.xlsx" the blob path is
                // "Content/5/Examinationtemplates/exam.xlsx".
                var stringURI = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/Examinationtemplates/" + Title);

                return new JsonResult(stringURI);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // The client only sees 0; the error text goes to TempData for a later page render.
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Same steps as OnGetAzureFile, but it reads from the org's ImportExaminationAllSheets
        /// folder.
        /// </summary>
        public JsonResult OnGetImportAzureFile(string LetterTitle, string Code, string Title)
        {

            try
            {

                var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                var OrgId = SecuritySession.UserProfile.OrgId;
                if (!IsPlainFileName(Title))
                {
                    return new JsonResult(0);
                }
                var stringURI = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/ImportExaminationAllSheets/" + Title);

                return new JsonResult(stringURI);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }

        }
        /// <summary>
        /// Reports the active storage mode to the client, showing an unset value as "Local Drive"
        /// to match the default used by the other handlers.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string Configuration = string.Empty;

            if (UploadConfiguration == null)
            {
                Configuration = "Local Drive";
            }
            else
            {
                Configuration = UploadConfiguration;
            }

            return new JsonResult(Configuration);
        }

        /// <summary>
        /// Deletes an examination template record and then its stored file. It returns 1 on
        /// completion and 0 when permission is missing, the extension is on the blocked list, or
        /// anything throws.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                // The permission check comes first, so a denied user reaches neither the database
                // nor the file store.
                if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.Utilities.ImportExaminationAll, PermissionType.Delete))
                {
                    return new JsonResult(0);
                }
                string strPath = string.Empty;
                string Flag;
                String WebRootPath = Env.WebRootPath;
                // For flag 3 strPath stays empty, because that mode builds its own blob path
                // below.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = WebRootPath + "/Content/";
                    Flag = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    Flag = "2";
                }
                else
                {
                    Flag = "3";
                }

                // The procedure takes the row id and the storage flag and returns the file name of
                // the deleted template.
                DataSet dscm = await clConnObj.getDataSetAsync("[sExamination].[pDeleteExaminationTemplate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, DELId.ToString()),
                    clConnObj.GetSqlParam("@flag", System.Data.SqlDbType.SmallInt, Flag)
                    );


                DataSet ds = new DataSet();
                ds = dscm;

                // File removal is skipped when the check fails; the audit entry and the result 1
                // still follow.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int OrgID = SecuritySession.UserProfile.OrgId;
                    string Filename = ds.Tables[0].Rows[0]["name"].ToString();
                    string extensionName;
                    // The extension is the second dot-separated segment, so "plan.xlsx" gives
                    // "xlsx". A name with no dot throws here, and the catch returns 0.
                    extensionName = Filename.Split('.')[1];
                    string OrgPath = "";
                    OrgPath = strPath + OrgID.ToString() + "/Examinationtemplates/" + Filename;

                    // Names with these server-side extensions return 0 and are never deleted from
                    // disk or blob storage.
                    if (extensionName == "aspx" || extensionName == "config" || extensionName == "ashx" || extensionName == "js" || extensionName == "css" || extensionName == "ascx" || extensionName == "master" || extensionName == "rpt" || extensionName == "rdlc" || extensionName == "cs" || extensionName == "dll" || extensionName == "asax" || extensionName == "xsd")
                    {

                        return new JsonResult(0);
                    }
                    // Any setting other than the exact string "Azure" takes the file-system path
                    // built from strPath.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(OrgPath))
                        {
                            // If file found, delete it    
                            System.IO.File.Delete(OrgPath);
                        }
                    }
                    else
                    {
                        CommonController obj = new CommonController(strConnectionString, _httpContextAccessor, _configuration, Env);
                        AzureStorageProvider.DeleteFile("Content/" + OrgID.ToString() + "/Examinationtemplates/" + Filename);

                    }


                }
                // The audit record is written after the database delete whether or not a file name
                // came back.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, TaskId.General.GeneralSection, "Delete", 0, "WorkerProfileImageId " + DELId.ToString(), (int)AuditAction.Delete, (int)BaseframeworkScreenId.General, false, false);

                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }

        }


        /// <summary>
        /// Validates the workbook stored at the session path against the chosen examination type
        /// and, if it passes, imports it. On success it archives and deletes the file. The two
        /// values returned are an error text, then the base64 text of an Excel file; both are empty
        /// on success.
        /// </summary>
        public async Task<JsonResult> OnPostValidateImportExaminationDetails([FromBody] Object _str)
        {
            StringBuilder validationMessage = new StringBuilder();

            try
            {
                // Without the session path there is nothing to read, so the handler stops before
                // parsing the body.
                if (string.IsNullOrEmpty(HttpContext.Session.GetString("ImagePath")))
                {
                    validationMessage.Append("File data not exists, Please import valid file");

                    return new JsonResult(new Id<string, string>(validationMessage.ToString(), string.Empty));
                }
                // The body must carry maintypeid as a number; a missing or non-numeric value
                // throws and ends in "Something went wrong".
                dynamic _templi = JObject.Parse(_str.ToString());

                ExaminationTypeId = int.Parse(_templi.maintypeid.Value.ToString());
                

                DataSet dvalue = new DataSet();
                if (HttpContext.Session.GetString("ImagePath") != null)
                {
                    // Validation
                    string ExcelPath = Env.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");
                    bool IsFileExists = System.IO.File.Exists(ExcelPath);
                    var screenId = Convert.ToInt32(BaseframeworkScreenId.Utilities.ImportExamination);
                    var orgId = SecuritySession.UserProfile.OrgId;
                    var vals = await IEObject.GetScreenValidationList(screenId, orgId);
                    DataSet ds = vals;

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        DataTable dataTable = ds.Tables[0];
                        // Doctor counts as mandatory only if some validation row for this screen
                        // has FieldName "Doctor" (trimmed) and IsMandatory true, with all three
                        // columns non-null.
                        bool isMandatory = dataTable.AsEnumerable().Any(row =>row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value && row["IsMandatory"] != DBNull.Value && Convert.ToInt32(row["ScreenId"]) == screenId && row["FieldName"].ToString().Trim() == "Doctor"&& Convert.ToBoolean(row["IsMandatory"]));
                        IsMandatoryDoctor = isMandatory;
                    }
                    else
                    {
                        IsMandatoryDoctor = false;
                    }
                    // If the file at the session path is gone, control falls through to the
                    // "Invalid" result.
                    if (IsFileExists && ExcelPath != null)
                    {
                       
                        DataTable dtErrors = new DataTable();
                        // All sheets of the workbook are loaded into one DataSet, which is then
                        // handed to the shared examination validator.
                        dvalue = ExportToExcelCommon.ReadExcelDataSet(ExcelPath);
                        var validateExamination = new CommonExaminationValidation.ValidateExaminationDetail();
                        validateExamination.ExaminationTypeId = (short)ExaminationTypeId;
                        validateExamination.OrgId = (short)SecuritySession.UserProfile.OrgId;
                        validateExamination.Type = 2;
                        validateExamination.EntryType = "Import Examination All";
                        validateExamination.SetupGroupId =0;
                        validateExamination.IsMandatoryDoctor = IsMandatoryDoctor;
                        JsonResult objj = await commonObjExam.ValidateExaminationAllDetails(dvalue, validateExamination);
                        JsonResult obj = objj;
                        // The validator's JsonResult is serialized and parsed again so its
                        // ErrorList and ExcelBase64 values can be read by name.
                        string jMailValidationResponse = JsonConvert.SerializeObject(obj);
                        dynamic jtokenMailValidationResponse = JObject.Parse(jMailValidationResponse);
                        string ErrorList = jtokenMailValidationResponse.ErrorList.Value.ToString();
                        string excelbase64 = jtokenMailValidationResponse.ExcelBase64.Value.ToString();

                        // Either value being non-empty stops the import and sends both back, so
                        // the client can show errors and offer the Excel file.
                        if (ErrorList != "" || excelbase64 != "")
                        {
                            return new JsonResult(new Id<string, string>(ErrorList, excelbase64));
                        }
                        else
                        {

                            JsonResult importExamination = await commonObjExam.ImportExaminations((short)ExaminationTypeId,false);

                            // A non-empty value from the import is treated as an error message and
                            // returned before archiving.
                            if (importExamination.Value.ToString() != "")
                            {
                                return new JsonResult(new Id<string, string>(importExamination.Value.ToString(), string.Empty));
                            }

                            
                            string ExcelPath2 = Env.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");

                            // Load the file into an IFormFile
                            var files = new List<IFormFile>();
                            // The bytes are copied into memory so the FileStream closes at the end
                            // of this block, before the upload reads the data and before the file
                            // is deleted.
                            using (var stream = new FileStream(ExcelPath2, FileMode.Open, FileAccess.Read))
                            {
                                var memoryStream = new MemoryStream();
                                stream.CopyTo(memoryStream);
                                memoryStream.Position = 0;

                                var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", Path.GetFileName(ExcelPath2))
                                {
                                    Headers = new HeaderDictionary(),
                                    ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
                                };

                                files.Add(formFile);
                            }

                            // The in-memory workbook is handed to the shared document upload
                            // service as a single .xlsx form file.
                            await _commonDocumentUpload.UploadDocument(2, 32, "", "", "", "", "", false, "", files, 0, 0);

                            // The temporary workbook is removed only after both the import and the
                            // upload have returned.
                            System.IO.File.Delete(ExcelPath2);


                            return new JsonResult(new Id<string, string>(string.Empty, string.Empty));
                        }
                    }

                }

                // Reached when the session path or the file check fails.
                return new JsonResult(new Id<string, string>("Invalid", string.Empty));

            }
            catch (Exception ex)
            {
                // Any exception, including bad JSON or a failed import, gives a generic message;
                // the details go only to the log.
                validationMessage.Append("Something went wrong");
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(new Id<string, string>(validationMessage.ToString(), string.Empty));
        }

        /// <summary>
        /// Trims leading and trailing whitespace in place in every string-typed column of every
        /// table, so "  A12 " becomes "A12". DBNull cells and non-string columns are left
        /// unchanged.
        /// </summary>
        public void TrimAllStringFields(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    for (int colIndex = 0; colIndex < table.Columns.Count; colIndex++)
                    {
                        if (table.Columns[colIndex].DataType == typeof(string))
                        {
                            var cellValue = row[colIndex];
                            if (cellValue != DBNull.Value)
                            {
                                // Trim and assign back to the cell
                                row[colIndex] = cellValue.ToString().Trim();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a bare file name: no '/' or '\' and not "." or "..". A null name counts as
        /// plain.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            if (name == null)
            {
                return true;
            }
            return name.IndexOfAny(new[] { '/', '\\' }) < 0 && name != "." && name != "..";
        }

        internal static int GetLineNumber(string line)
        {
            Match match = Regex.Match(line, @"line(?: no)?(?: is)? (\d+)", RegexOptions.IgnoreCase);
            return match.Success ? int.Parse(match.Groups[1].Value) : int.MaxValue;
        }

    }

}
