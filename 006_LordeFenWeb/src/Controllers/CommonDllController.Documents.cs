/*
 * Receives document uploads from multipart forms, merges report files into a single PDF and serves
 * a few list-loading and logging endpoints, each wrapping its result in a CommonDataOut.
 * ReportUploadDocument drives the main path: it saves each file under a per-organisation, per-user
 * folder, converts JPG/JPEG/PNG images to PDF, can pull the appointment's existing documents in
 * through TransferDocuments, and merges everything through TempUploadFiles and MergePdfs. The
 * merged file is then checked against a page limit, uploaded, and removed from disk. The upload
 * endpoints learn whether the upload failed by reading a "StatusCode" session value after the call
 * and then clearing it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Serilog;
using iText.Kernel.Pdf;
using PdfSharp.Pdf.IO;
using Newtonsoft.Json;
using PdfDocument = iText.Kernel.Pdf.PdfDocument;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Asp.Versioning;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Components.AlertBE;
using static LordeFen.Core.Common.Common;
using LordeFen.Infrastructure.Application.SearchDA;
using Microsoft.AspNetCore.Authorization;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDllController : ControllerBase
    {
        /// <summary>
        /// Reads every form field with a fallback of 0, "" or false when the field is missing or
        /// empty, then passes them and all posted files to the shared uploader. A request with no
        /// files gets "File is not selected", and any conversion or upload exception ends in
        /// "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobUploadDocument()
        {
            try
            {

                var formFilesList = new List<IFormFile>();
                var body = await context.HttpContext.Request.ReadFormAsync();
                // Convert.ToInt64 throws on non-numeric text, so a malformed field sends control
                // to the catch block rather than defaulting to 0.
                long _IdVal = !string.IsNullOrEmpty(body["_IdVal"]) ? Convert.ToInt64(body["_IdVal"]) : 0;
                int q = !string.IsNullOrEmpty(body["q"]) ? Convert.ToInt32(body["q"]) : 0;
                string eid = !string.IsNullOrEmpty(body["eid"]) ? Convert.ToString(body["eid"]).Trim() : "";
                string sid = !string.IsNullOrEmpty(body["sid"]) ? Convert.ToString(body["sid"]).Trim() : "";
                string etype = !string.IsNullOrEmpty(body["etype"]) ? Convert.ToString(body["etype"]) : "";
                string code = !string.IsNullOrEmpty(body["code"]) ? Convert.ToString(body["code"]) : "";
                string setup = !string.IsNullOrEmpty(body["setup"]) ? Convert.ToString(body["setup"]) : "";
                string letter = !string.IsNullOrEmpty(body["letter"]) ? Convert.ToString(body["letter"]) : "";
                bool allow = !string.IsNullOrEmpty(body["allow"]) ? Convert.ToBoolean(body["allow"]) : false;
                long opdId = !string.IsNullOrEmpty(body["OpdId"]) ? Convert.ToInt64(body["OpdId"]) : 0;
                int patientSourceType = !string.IsNullOrEmpty(body["ParticipantSourceTypeId"]) ? Convert.ToInt32(body["ParticipantSourceTypeId"]) : 0;
                if (body.Files.Count > 0)
                {
                    for (int i = 0; i < body.Files.Count; i++)
                    {
                        var fileUpload = body.Files[i];
                        formFilesList.Add(fileUpload);
                    }

                    if (formFilesList.Count > 0)
                    {

                        await _commonDocumentUpload.UploadDocument(_IdVal, q, eid, sid, etype, code, setup, allow, letter, formFilesList, opdId, patientSourceType);
                        // A missing session value counts as success ("200"); any other stored
                        // number becomes both Data and StatusCode of the reply, for example a
                        // stored 500 yields StatusCode 500 with Data "500".
                        var statusCode = context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : context.HttpContext.Session.GetInt32("StatusCode").ToString();
                        if (context.HttpContext.Session.GetInt32("StatusCode") != null)
                        {
                            // The key is removed so that a failure recorded for this request is
                            // not reported again by the next upload in the same session.
                            context.HttpContext.Session.Remove("StatusCode");
                        }
                        if (statusCode != "200")
                        {

                            return new CommonDataOut { Data = statusCode, StatusCode = Convert.ToInt32(statusCode), StatusMessage = "Something went wrong" };
                        }
                        // Success is signalled by StatusCode 1 with the value true serialized to
                        // JSON and passed through EncryptAPIData_unicode.
                        return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "Success" };
                    }
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File is not selected" };
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Deserializes the raw JSON body as a list of MobDocumentView items and hands it to
        /// DocumentShow; an empty array or a "null" body skips the lookup and falls through to the
        /// "Please try again" reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobViewUploadedDocument()
        {
            try
            {
                List<LordeFen.Portal.Portal.Entity.CommonDllDetail.MobDocumentView> documentList = new List<LordeFen.Portal.Portal.Entity.CommonDllDetail.MobDocumentView>();
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    documentList = (JsonConvert.DeserializeObject<List<LordeFen.Portal.Portal.Entity.CommonDllDetail.MobDocumentView>>(data));
                }
                if (documentList != null && documentList.Count > 0)
                {
                    List<LordeFen.Portal.Portal.Entity.CommonDllDetail.MobDocumentViewListOut> data = _commonDllService.DocumentShow(documentList);
                    return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(data)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Expects a JSON object carrying UID, EmployeeId and OrgId and returns the dictionary
        /// produced by the database check.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckIfUIDExists()
        {
            try
            {
                Dictionary<string, object> data;
                Dictionary<string, bool> result;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var var = await sr.ReadToEndAsync();
                    // Newtonsoft stores JSON integers in an object dictionary as long, which is
                    // why the numeric values are unboxed with a long cast; a quoted number or a
                    // missing key throws and ends in the catch block.
                    data = (JsonConvert.DeserializeObject<Dictionary<string, object>>(var));
                }

                if (data != null && data.Count > 0)
                {
                    var UID = (string)data["UID"];
                    var EmployeeId = (long)data["EmployeeId"];
                    // OrgId is narrowed to Int16, so a value above 32767 overflows and is reported
                    // as "Please try again".
                    var OrgId = Convert.ToInt16((long)data["OrgId"]);

                    EmployeeDetailsDB db = new EmployeeDetailsDB(strConnectionString);
                    result = await db.CheckIfUIDExists(UID, EmployeeId, OrgId);
                    return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = 1, StatusMessage = "Success" };

                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Every exception here, including one from merging, yields the "Corrupted file" message,
        /// because TempUploadFiles and MergePdfs rethrow instead of returning a status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ReportUploadDocument()
        {
             var providerAppointmentAddIn = new ProviderAppointment();
            try
            {
                List<IFormFile> formFilesList = new List<IFormFile>();
                var body = await HttpContext.Request.ReadFormAsync();
                long _IdVal = !string.IsNullOrEmpty(body["_IdVal"]) ? Convert.ToInt64(body["_IdVal"]) : 0;
                int q = !string.IsNullOrEmpty(body["q"]) ? Convert.ToInt32(body["q"]) : 0;
                long employeeid = !string.IsNullOrEmpty(body["employeeId"]) ? Convert.ToInt64(body["employeeId"]) : 0;
                int SetupId = !string.IsNullOrEmpty(body["SetupId"]) ? Convert.ToInt32(body["SetupId"]) : 0;
                string code = !string.IsNullOrEmpty(body["code"]) ? Convert.ToString(body["code"]) : "";
                string employeeType = !string.IsNullOrEmpty(body["employeeType"]) ? Convert.ToString(body["employeeType"]) : "";
                string employeeName = !string.IsNullOrEmpty(body["employeeName"]) ? Convert.ToString(body["employeeName"]) : "";
                bool isAppend = !string.IsNullOrEmpty(body["isAppend"]) ? Convert.ToBoolean(body["isAppend"]) : false;
                bool isReportDoneEnableDisable = !string.IsNullOrEmpty(body["isReportDoneEnableDisable"]) ? Convert.ToBoolean(body["isReportDoneEnableDisable"]) : false;
                // A PageLimit of 0, the default, never rejects a document, since a page count
                // cannot be below zero.
                int PageLimit = !string.IsNullOrEmpty(body["PageLimit"]) ? Convert.ToInt32(body["PageLimit"]) : 0;
                int numPages = 0;
                if (body.Files.Count > 0)
                {
                    for (int i = 0; i < body.Files.Count; i++)
                    {
                        var file = body.Files[i];
                        #region Converting Images in PDF
                        // Each incoming file is first saved into the user's ImageToPdfDocument
                        // folder, because the image-to-PDF conversion reads the image from disk by
                        // path.
                        var path = Environment.WebRootPath + "/Content/" +SecuritySession.UserProfile.OrgId.ToString() + "/ImageToPdfDocument/" + SecuritySession.UserProfile.UserId.ToString();
                        var sourceImagePath = path;
                        await _commonDocumentUpload.UploadImage(EnsureFileName(file.FileName), file, sourceImagePath);
                        string fileName = file.FileName;
                        string fileNameOnly = System.IO.Path.GetFileName(fileName);
                        // GetExtension returns the dot as well, so "scan.jpg" gives ".jpg", which
                        // becomes "jpg" here, and pdfFileName below becomes "scan.pdf".
                        string extension = System.IO.Path.GetExtension(fileNameOnly).Replace(".", "");
                        string pdfFileName = fileNameOnly.Replace("." + extension, "") + ".pdf";
                        if (extension.Equals("jpg", StringComparison.OrdinalIgnoreCase) ||
                            extension.Equals("jpeg", StringComparison.OrdinalIgnoreCase) ||
                            extension.Equals("png", StringComparison.OrdinalIgnoreCase))
                        {
                            string imagePath = Path.Combine(sourceImagePath, fileNameOnly);
                            string pdfPath = System.IO.Path.Combine(sourceImagePath, pdfFileName);

                            // The converted PDF is loaded into a MemoryStream and wrapped as a
                            // FormFile so it travels with the untouched non-image uploads in the
                            // same list; the source image is then deleted.
                            ConvertImageToPdf(imagePath, pdfPath);
                            byte[] documentBytes = System.IO.File.ReadAllBytes(pdfPath);
                            MemoryStream ms = new MemoryStream(documentBytes);
                            IFormFile formFile = new FormFile(ms, 0, documentBytes.Length, "convertedPDF", pdfFileName);
                            formFilesList.Add(formFile);
                            System.IO.File.Delete(imagePath);
                        }
                        else
                        {
                            formFilesList.Add(file);
                        }
                        #endregion
                    }
                    if (formFilesList.Count > 0)
                    {
                        var mergeFilePath = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/MergeDocument/" + SecuritySession.UserProfile.UserId.ToString();
                        var sourceImagePath = mergeFilePath;
                        // Append mode first moves the appointment's stored documents into the
                        // merge folder, where TempUploadFiles picks them up ahead of the new
                        // files, so old pages come first in the result.
                        if (isAppend)
                        {
                           await TransferDocuments(_IdVal);
                        }
                        string mergedfilePath = await TempUploadFiles(formFilesList, mergeFilePath, employeeName, code, isAppend);


                        // The page-count check is skipped when isReportDoneEnableDisable is set.
                        // For example, with PageLimit 3 a two-page merge is deleted and the caller
                        // receives StatusCode -103.
                        if (!isReportDoneEnableDisable)
                        {
                            using (var pdfOrignial = PdfSharp.Pdf.IO.PdfReader.Open(mergedfilePath, PdfDocumentOpenMode.ReadOnly))
                            {
                                numPages = pdfOrignial.PageCount;
                                if (numPages < PageLimit)
                                {
                                    System.IO.File.Delete(mergedfilePath);
                                    return new CommonDataOut { StatusCode = -103, StatusMessage = "Number of Pages must be greater than or equal to " + PageLimit };
                                }
                            }
                        }

                        // The merged file is copied into memory so it can be deleted from disk at
                        // the next steps while the same FormFile is still reused for the
                        // examination upload further down.
                        using (MemoryStream stream = new MemoryStream(System.IO.File.ReadAllBytes(mergedfilePath)))
                        {
                            var streamFile = new FormFile(stream, 0, stream.Length, "streamFile", Path.GetFileName(mergedfilePath));
                            formFilesList.Clear();
                            formFilesList.Add(streamFile);
                            // The existing stored document is removed before the merged file is
                            // uploaded in its place.
                            await DeleteDocumentFromServer(_IdVal, employeeType, SetupId, employeeid, code);
                            // The merged file path is passed in the third argument position, where
                            // MobUploadDocument passes eid.
                            await _commonDocumentUpload.UploadDocument(_IdVal, q, mergedfilePath, employeeName, "", code, "", false, "", formFilesList);
                            System.IO.File.Delete(mergedfilePath);
                            var statusCode = context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : context.HttpContext.Session.GetInt32("StatusCode").ToString();
                            if (context.HttpContext.Session.GetInt32("StatusCode") != null)
                            {
                                context.HttpContext.Session.Remove("StatusCode");
                            }
                            if (statusCode == "200") 
                            {

                                // On success an alert with template 45 is sent with the
                                // appointment id as FirstAppointmentId, using the session user's
                                // organisation and user ids.
                                SMSPredefine sms = new SMSPredefine();
                                sms.FirstAppointmentId = _IdVal;
                                sms.ScriptType = "StoredProcedure";
                                sms.IsMobileNotification = true;
                                sms.UserId = SecuritySession.UserProfile.UserId;
                                sms.OrgId = SecuritySession.UserProfile.OrgId;
                                var ins = new AlertNotification(strConnectionString, configuration, appSettings);
                                await ins.SendAlert(45, sms, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

                                providerAppointmentAddIn.Id = _IdVal;
                                // When the appointment is linked to an examination with a positive
                                // ExaminationId, the first match receives a copy of the same
                                // merged file, with its type, setup and code values passed as
                                // strings.
                                var examinationlist = await EmployeeSearchServiceObject.GetAppointmentIdForexaminationUpload(_IdVal);
                                if (examinationlist != null && examinationlist.Count > 0)
                                {
                                    var item = examinationlist.First();
                                    if (item.ExaminationId > 0)
                                    {
                                        string vExtStatus = item.ExaminationTypeNameId.ToString();
                                        string vNcdStatus = item.SetUpId.ToString();
                                        string excode = item.ExaminationTypeName.ToString();
                                        string docextyCode = item.EmployeeCode.ToString();
                                        await _generalExaminationUpdateDB.UploadDocument(0, 0, vExtStatus, vNcdStatus, excode, docextyCode, "", false, "", formFilesList);
                                    }
                                }
                                   
                                return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "Success" };
                            }
                            return new CommonDataOut { Data = statusCode, StatusCode = Convert.ToInt32(statusCode), StatusMessage = "Something went wrong" };
                        }
                    }
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File is not selected" };
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Corrupted file, Please repair and upload again" };
        }

        /// <summary>
        /// Collects the appointment's existing documents into the session user's MergeDocument
        /// folder under the web root. Files of type 1 are read from the web root Content folder,
        /// other non-3 types from DocumentPath, and type 3 from blob storage. Files and the blob
        /// are moved, not copied, so the source no longer holds them afterwards. The returned path
        /// is not used by ReportUploadDocument, and it stays relative when no file info is found or
        /// an exception is logged.
        /// </summary>
        private async Task<string> TransferDocuments(long providerAppointmentId)
        {
            string sourcePath = SecuritySession.UserProfile.OrgId.ToString() + "/ProviderAppointmentDocuments/" + providerAppointmentId.ToString();
            string desPath = SecuritySession.UserProfile.OrgId.ToString() + "/MergeDocument/" + SecuritySession.UserProfile.UserId.ToString();
            try
            {
                ProviderAppointmentDTO dto = await _commonFunctionObj.ProviderAppointmentFileInfoGet(providerAppointmentId);
                if (dto != null)
                {
                    var type = dto.Type;
                    var fileName = dto.FileName;
                    if (type != 3)
                    {
                        sourcePath = type == 1 ? Environment.WebRootPath + "/Content/" + sourcePath : DocumentPath + "/" + sourcePath;
                        desPath = Environment.WebRootPath + "/Content/" + desPath;
                        if (System.IO.Directory.Exists(sourcePath))
                        {
                            System.IO.Directory.CreateDirectory(desPath);
                            foreach (var sourceFile in System.IO.Directory.GetFiles(sourcePath))
                            {
                                // The overwrite flag lets a file with the same name from an
                                // earlier merge in the destination be replaced instead of
                                // throwing.
                                System.IO.File.Move(sourceFile, Path.Combine(desPath, Path.GetFileName(sourceFile)), true);
                            }
                        }
                    }
                    else
                    {
                        desPath = Environment.WebRootPath + "/Content/" + desPath;
                        // In the blob branch only the single file named in the DTO is fetched,
                        // from the blob path "Content/" plus the relative source path plus the
                        // file name.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        CloudBlockBlob cloudBlob = container.GetBlockBlobReference("Content/" + sourcePath + "/" + fileName);
                        var stream = new MemoryStream();
                        cloudBlob.DownloadToStream(stream);
                        // An empty download writes nothing and leaves the blob in place.
                        if (stream.Length > 0)
                        {
                            stream.Position = 0;
                            using (stream)
                            {
                                if (!System.IO.Directory.Exists(desPath))
                                {
                                    System.IO.Directory.CreateDirectory(desPath);
                                }
                                FileStream file = new FileStream(desPath + "/" + fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                                stream.WriteTo(file);

                                file.Close();
                                stream.Close();
                                // The blob is deleted only after its bytes have been written to
                                // the local file.
                                _commonController.DeleteBlobFile("Content/" + sourcePath + "/" + fileName);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return desPath;
        }

        /// <summary>
        /// Saves each uploaded file into sourcePath and merges them, together with any files
        /// already in that folder when isAppend is set, into one PDF whose path is returned. The
        /// name is built from the code and the employee name, so code "C1" and name "X" give "C1_
        /// X.pdf" (note the space after the underscore).
        /// </summary>
        private async Task<string> TempUploadFiles(List<IFormFile> formFile, string sourcePath, string employeeName, string code, bool isAppend = false)
        {
            List<string> pdfList = new List<string>();
            var targetPath = sourcePath + "/" + EnsureFileName(code + "_ " + employeeName + ".pdf");
            try
            {
                if (isAppend)
                {
                    // The folder is listed before the new files are written, so in append mode
                    // every new upload enters pdfList exactly once.
                    string[] files = System.IO.Directory.GetFiles(sourcePath);
                    if (files.Length != 0)
                    {
                        var filesPath = files.Select(file => sourcePath + "/" + System.IO.Path.GetFileName(file));
                        pdfList.AddRange(filesPath);
                    }
                }

                foreach (var file in formFile)
                {
                    string uploadFileName = EnsureFileName(file.FileName);
                    await _commonDocumentUpload.UploadImage(uploadFileName, file, sourcePath);
                    pdfList.Add(sourcePath + "/" + uploadFileName);
                }

                // MergePdfs deletes every input except the target, so after this call only the
                // merged PDF remains in the folder.
                MergePdfs(targetPath, pdfList);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                // The error is logged and rethrown so that ReportUploadDocument stops and answers
                // with its failure message.
                throw;
            }

            return targetPath;
        }

        /// <summary>
        /// Rejects null or empty names, "." and "..", and names containing any character the
        /// platform forbids in file names, which includes the directory separator. Combined paths
        /// therefore cannot leave the intended folder; the name is returned unchanged when
        /// accepted.
        /// </summary>
        private static string EnsureFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".." || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("Invalid file name.", nameof(fileName));
            }
            return fileName;
        }

        /// <summary>
        /// Builds one PDF from the inputs in list order and saves it to targetPath, creating the
        /// folder when needed. Any failure is rethrown to the caller.
        /// </summary>
        private void MergePdfs(string targetPath, List<string> pdfs)
        {
            try
            {


                using (var pdfDocument = new PdfSharp.Pdf.PdfDocument())
                {
                    foreach (var pdf in pdfs)
                    {
                        try
                        {
                            // Import mode is what PdfSharp requires before pages can be added to a
                            // different document.
                            using (var inputDocument = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                            {
                                for (int i = 0; i < inputDocument.PageCount; i++)
                                {
                                    pdfDocument.AddPage(inputDocument.Pages[i]);
                                }
                            }
                        }
                        catch (PdfSharp.Pdf.IO.PdfReaderException)
                        {
                            // When PdfSharp cannot parse a file, iText rewrites it to a temporary
                            // copy and the pages are taken from that copy instead; if the repair
                            // returns null the original reader exception is rethrown.
                            Console.WriteLine($"PDF {pdf} is corrupted. Attempting repair...");

                            // Repair it with iText before merging
                            string repairedPdf = RepairPdfWithIText(pdf);

                            if (!string.IsNullOrEmpty(repairedPdf))
                            {
                                using (var inputDocument = PdfSharp.Pdf.IO.PdfReader.Open(repairedPdf, PdfDocumentOpenMode.Import))
                                {
                                    for (int i = 0; i < inputDocument.PageCount; i++)
                                    {
                                        pdfDocument.AddPage(inputDocument.Pages[i]);
                                    }
                                }
                                System.IO.File.Delete(repairedPdf); // Clean up temp file
                            }
                            else
                            {
                                Log.Error($"Failed to repair PDF: {pdf}");
                                throw;
                            }
                        }
                    }

                    var targetDirectory = Path.GetDirectoryName(targetPath);
                    if (!Directory.Exists("wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/MergeDocument/" + SecuritySession.UserProfile.UserId.ToString()))
                    {
                        System.IO.Directory.CreateDirectory(targetDirectory);
                    }

                    pdfDocument.Save(targetPath);

                    // Cleanup source files
                    foreach (var pdf in pdfs)
                    {
                        // Paths are compared in full and without regard to case so that the newly
                        // saved merge is kept even if its own name appeared among the inputs.
                        if (System.IO.File.Exists(pdf) && !string.Equals(Path.GetFullPath(pdf), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase))
                        {
                            System.IO.File.Delete(pdf);
                        }
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine("Error occurred: " + e.Message);
                throw;
            }
        }
        /// <summary>
        /// Opens the file with iText and writes it straight out again, letting iText rebuild the
        /// document structure in a new file named after a temporary file with ".pdf" appended.
        /// Returns that path, or null on any error, which MergePdfs treats as a file it cannot
        /// repair.
        /// </summary>
        private string RepairPdfWithIText(string corruptedPdf)
        {
            try
            {
                string repairedPdf = System.IO.Path.GetTempFileName() + ".pdf";

                using (iText.Kernel.Pdf.PdfReader reader = new iText.Kernel.Pdf.PdfReader(corruptedPdf))
                {
                    // This lets iText open documents whose permission settings would otherwise
                    // stop it from reading them.
                    reader.SetUnethicalReading(true);

                    using (iText.Kernel.Pdf.PdfWriter writer = new iText.Kernel.Pdf.PdfWriter(repairedPdf))
                    {
                        iText.Kernel.Pdf.PdfDocument pdfDoc = new iText.Kernel.Pdf.PdfDocument(reader, writer);
                        pdfDoc.Close();
                    }
                }

                return repairedPdf;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error repairing PDF: " + e.Message);
                return null; // Return null if repair fails
            }
        }
        /// <summary>
        /// Creates a one-page PDF and draws the image stretched to the full page width and height,
        /// so the image's own aspect ratio is not preserved.
        /// </summary>
        private static void ConvertImageToPdf(string imagePath, string pdfPath)
        {
            PdfSharp.Pdf.PdfDocument pdfDocument = new PdfSharp.Pdf.PdfDocument();
            PdfSharp.Pdf.PdfPage page = pdfDocument.AddPage();
            XGraphics gfx = XGraphics.FromPdfPage(page);

            XImage imgs = XImage.FromFile(imagePath);
            gfx.DrawImage(imgs, 0, 0, page.Width, page.Height);

            pdfDocument.Save(pdfPath);
            pdfDocument.Close();

        }

        #region Common PreLoading API
        /// <summary>
        /// Returns the sub-location list from the common function service, serialized and
        /// encrypted, and needs no request body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllSubLocationDropDownLists()
        {
            try
            {
                List<CommonIDTitle<int, string>> list = new List<CommonIDTitle<int, string>>();
                list = await _commonFunctionObj.LoadAllSubLocationDropDownLists();
                return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(list)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Reads OrgId from a JSON body and returns that organisation's sub-locations; a missing
        /// OrgId key throws and yields "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllSubLocationLists()
        {
            try
            {
                List<CommonIDTitle<int, string>> list = new List<CommonIDTitle<int, string>>();
                Dictionary<string, object> dataTransport;
                int OrgId;
                string systemTypeValue;
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    systemTypeValue = await reader.ReadToEndAsync();
                    dataTransport = JsonConvert.DeserializeObject<Dictionary<string, object>>(systemTypeValue);
                }
                OrgId = Convert.ToInt32(dataTransport["OrgId"]);
                list = await _commonFunctionObj.LoadAllSubLocationLists(OrgId);
                return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(list)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The DataSet is serialized by Newtonsoft as an object with one array of row objects per
        /// table.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadOthertypeDropDownListOnOtherId()
        {
            try
            {
                DataSet list = await _commonFunctionObj.LoadOthertypeDropDownListOnOtherId();
                return new CommonDataOut { Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(list)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        #endregion Common PreLoading API
        #region Logging


        /// <summary>
        /// Logs a client-reported error by throwing and catching an exception built from the
        /// "message" value of the JSON body, so it reaches Serilog with an exception attached. A
        /// body without that key is logged as the lookup failure instead, and the endpoint returns
        /// nothing.
        /// </summary>
        [HttpPost]
        public async Task ExceptionError()
        {
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var systemTypeValue = await sr.ReadToEndAsync();

                    data = (JsonConvert.DeserializeObject<Dictionary<string, string>>(systemTypeValue));
                }

                throw new Exception(data["message"]);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
        #endregion Logging
    }
}
