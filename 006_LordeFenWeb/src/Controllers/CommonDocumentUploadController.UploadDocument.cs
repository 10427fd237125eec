/*
 * Stores uploaded files either as Azure blobs or on disk, and records most of them through stored
 * procedures. UploadDocument reads the Utility.UploadConfiguration setting and gathers the files
 * from the bound list or from the raw form. From extension and total-size checks it derives a
 * single StatusCode that covers the whole batch. It then walks the files, and the numeric q picks
 * a branch that names each file, builds its path, stores it and usually saves a row; q 0 is the
 * employee history upload. Answers are JSON numbers, JSON rows or local redirects, and some paths
 * are kept in session. IsWithinContentFolder limits which earlier file the provider appointment
 * branches may delete.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Headers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using System.Security.Cryptography;
using System.IO;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Safety;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using HiraBE = LordeFen.Core.Business.Safety.HiraBE;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDocumentUploadController : Controller
    {
        /// <summary>
        /// Most branches answer only once the last file of a batch is handled. FileCount counts
        /// down so that it reaches 0 on the final iteration, and a branch returns then, or sooner
        /// when the batch status is bad. The meaning of _IdVal, eid, sid, etype, code and letter
        /// changes with q. For example, eid is an inspection id for q 8, a reusable folder name for
        /// q 20 to 23 and a file path to delete for q 25. StatusCode is worked out once before the
        /// loop, and inside the loop only a result from UploadImage changes it.
        /// </summary>
        public async Task<ActionResult> UploadDocument(long _IdVal, int q, string eid, string sid, string etype, string code, string setup, bool allow, string letter, List<IFormFile> file, long OpdId = 0, int ParticipantSourceTypeId = 0)
        {
            // Holds the storage mode. The branches below compare it with "Azure", "Different
            // Drive", "Local Drive" and null, and any other value lands in the final else of
            // whichever branch tests it.
            string UploadConfiguration = string.Empty;
            // API callers read the setting for the current organisation through helperObj, and
            // browser callers go through ConfigurationHelper; both read the
            // Utility.UploadConfiguration key. This step sits before the try block, so an
            // exception thrown here does not reach the logging catch at the end.
            if (IsSendByAPI)
            {
                UploadConfiguration = helperObj.GetUserConfigurationValueDirect(this.cOrgId, 0, "Utility.UploadConfiguration", 0);
            }
            else
            {
                UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            }

            // Every exception inside this block is logged and becomes the dashboard redirect in
            // the catch at the end. That includes a posted id that cannot be parsed, an employee
            // lookup result that is not a number, and a file system error.
            try
            {
                // The session status is reset to 200 at the start of each request, so a 414 or
                // other code stored by an earlier upload in the same session does not carry over
                // to this one.
                this.HttpContext.Session.SetInt32("StatusCode", 200);
                // randomstr names the per-request subfolder used by the local folder branches such
                // as q 11, 17, 19, 24, 27 and 30. Every file in the request shares it, so a batch
                // lands in one folder. q 20 to 23, 33, 36 and 37 replace it with eid when eid is
                // given.
                string randomstr = RandomString();

                // This fallback runs only when model binding produced an empty list while the raw
                // form still carries files. The files are then taken from Request.Form one by one,
                // and q and _IdVal are read again from the form fields.
                if (file.Count == 0 && Request.Form.Files.Count > 0)
                {
                    for (int j = 0; j < Request.Form.Files.Count; j++)
                    {
                        var formfile = Request.Form.Files[j];

                        // The extension is upper-cased before the comparison, so "scan.Pdf"
                        // matches ".PDF". The list covers image, audio, video, Word, PDF, Excel
                        // and PowerPoint types. A form file outside it is not added to the list,
                        // and it also clears randomstr for the whole request.
                        if (Path.GetExtension(formfile.FileName).ToUpper() != ".PNG" && Path.GetExtension(formfile.FileName).ToUpper() != ".JPG" && Path.GetExtension(formfile.FileName).ToUpper() != ".JPEG" && Path.GetExtension(formfile.FileName).ToUpper() != ".BMP" && Path.GetExtension(formfile.FileName).ToUpper() != ".GIF" && Path.GetExtension(formfile.FileName).ToUpper() != ".WAV" && Path.GetExtension(formfile.FileName).ToUpper() != ".MID" && Path.GetExtension(formfile.FileName).ToUpper() != ".MIDI" && Path.GetExtension(formfile.FileName).ToUpper() != ".WMA" && Path.GetExtension(formfile.FileName).ToUpper() != ".MP3" && Path.GetExtension(formfile.FileName).ToUpper() != ".OGG" && Path.GetExtension(formfile.FileName).ToUpper() != ".RMA" && Path.GetExtension(formfile.FileName).ToUpper() != ".AVI" && Path.GetExtension(formfile.FileName).ToUpper() != ".MP4" && Path.GetExtension(formfile.FileName).ToUpper() != ".DIVX" && Path.GetExtension(formfile.FileName).ToUpper() != ".WMV" && Path.GetExtension(formfile.FileName).ToUpper() != ".DOC" && Path.GetExtension(formfile.FileName).ToUpper() != ".DOCX" && Path.GetExtension(formfile.FileName).ToUpper() != ".PDF" && Path.GetExtension(formfile.FileName).ToUpper() != ".XLS" && Path.GetExtension(formfile.FileName).ToUpper() != ".XLSX" && Path.GetExtension(formfile.FileName).ToUpper() != ".PPT" && Path.GetExtension(formfile.FileName).ToUpper() != ".PPTX")
                        {
                            // With randomstr cleared, the folder-building branches append an empty
                            // segment. Their files then go straight into the screen folder, such
                            // as DocumentManagement, instead of a random subfolder under it.
                            randomstr = "";
                        }
                        else
                        {
                            // Accepted form files join the same list that binding would have
                            // filled, so the checks and branches below treat them exactly like
                            // bound files.
                            file.Add(formfile);
                        }
                    }
                    // When the raw form was used, the IdVal and q fields must be present and
                    // numeric. A missing field gives an empty string, which makes Convert.ToInt64
                    // or int.Parse throw, and the catch then redirects to the dashboard.
                    if (Request.Form.Count > 0)
                    {
                        _IdVal = Convert.ToInt64(Request.Form["IdVal"].ToString());
                        q = int.Parse(Request.Form["q"].ToString());
                    }
                }
                // This one status applies to every file: 414 for a name that fails the default
                // extension check, 413 for an oversized batch, 200 otherwise. Branches test it
                // before they store anything, so in the branches that check it one bad file stops
                // storage for the whole batch.
                int StatusCode = 200;
                for (int i = 0; i < file.Count; i++)
                {
                    // Common.ValidateDefaultExtension makes this second check on every file,
                    // including the ones that passed the list above. Each failure stores 414 both
                    // in the local status and in session. The loop keeps going, so a single
                    // failing file anywhere in the batch is enough.
                    if (!Common.ValidateDefaultExtension(file[i].FileName))
                    {
                        StatusCode = 414;
                        this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                    }
                }
                // This list receives the rows returned by the medical document procedure in q 7
                // and becomes that branch's JSON answer. It starts empty, so when the procedure
                // returns null the answer is an empty array.
                var uploadEmployeeMedicalDocumentOutsList = new List<UploadEmployeeMedicalDocumentOut>();
                var uploadHiraDocumentOutList = new List<HiraBE.UploadHiraDocumentOut>();

                // FileCount is decremented at the top of every iteration. With three files it
                // reads 2, then 1, then 0, so a branch that tests for 0 acts only on the last file
                // unless it first forces the value to 0.
                int FileCount = file.Count;

                // The size limit applies to the sum of all files, not to each one. For example, if
                // the limit were 5,000,000 bytes, files of 3,000,000 and 2,500,000 bytes would
                // total 5,500,000 and the whole batch would get 413.
                long ContentLength = 0;
                // errorString is the query-string prefix that several redirects put in front of
                // the status, giving for example "&errorcode=413" on the page URL.
                string errorString = "&errorcode=";
                for (var i = 0; i < file.Count; i++)
                {
                    ContentLength += file[i].Length;
                }
                // A request whose letter is "importdocument" skips the size limit. A 413 set here
                // replaces any 414 from above, and unlike 414 it is not written to session at this
                // point. Branches that answer JSON 413 pass it on to the client directly.
                if (ContentLength > Convert.ToInt64(CommonDocumentUploadController.ContentLength) && letter != "importdocument")
                {
                    StatusCode = 413;
                }

                List<string> fileExt = new List<string>();

                string Filename = "";
                // The main loop has three paths. "Azure" mode handles every q, disk mode handles
                // every q except 0, and the last path is the disk history upload for q 0. Within
                // each path, q chooses the screen-specific branch.
                for (int i = 0; i < file.Count; i++)
                {
                    // The decrement comes first so that FileCount is already 0 while the last file
                    // is being handled, not after it.
                    FileCount -= 1;
                    // In Azure mode most branches upload through AzureStorageProvider under a
                    // "Content/{org}/..." key. q 11, 13, 17, 19 to 24, 27, 30, 31, 33 and 35 to 37
                    // still write to the local wwwroot/Content folder through UploadImage.
                    if (UploadConfiguration == "Azure")
                    {
                        // The storage account, the blob client and the container reference are
                        // built again for every file, and the container is created if it is
                        // missing. Below, only q 0 uses the container, to check that the blob
                        // exists before it saves the row.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);

                        // fileName is the client's name without any directory part. Only q 0
                        // reshapes it and uses it for the blob key.
                        string fileName = Path.GetFileName(file[i].FileName);

                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        // OrgId starts as the organisation id text and is used in the blob keys.
                        // The folder-based branches reuse the variable to hold a local directory
                        // path, while others pass it on as @rOrgId.
                        string OrgId = cOrgId.ToString();

                        // fileName1 becomes the client name without its extension, and q 21, 22,
                        // 23 and 33 put it into their stored names. Replace removes every
                        // occurrence of the dotted extension, so "scan.pdf" gives "scan" and
                        // "a.pdf.pdf" gives "a".
                        string fileName1 = Path.GetFileName(file[i].FileName);
                        string fileExt1 = Path.GetExtension(fileName).Replace(".", "");
                        fileName1 = fileName1.Replace("." + fileExt1, "");

                        // q 0 is the history upload. Each file belongs to an employee found from a
                        // code, and the blob is stored under HistoryData/{etype}/{sid}/, with
                        // either the code or the OPD id as the last folder.
                        if (q == 0)
                        {
                            // middleBit is the employee code. It names the blob folder when there
                            // is no OPD id, and it feeds the employee lookup when no explicit code
                            // was sent.
                            string middleBit = "";
                            bool validA = false;
                            string oldFullPath = "";
                            //Removing Extension from filename for code(bcz code not have extension)
                            if (string.IsNullOrEmpty(code))
                            {
                                // Without an explicit code, the code comes from the file name. A
                                // name with an underscore uses the text before the first one, so
                                // "E1001_xray.jpg" gives "E1001". A name without one uses the
                                // whole name minus its extension, so "E1001.jpg" also gives
                                // "E1001".
                                if (fileName.Contains("_"))
                                {
                                    middleBit = fileName.Split('_')[0].Trim();
                                }
                                else
                                {
                                    var e1 = Path.GetExtension(fileName).Replace(".", "");
                                    middleBit = fileName.Replace("." + e1, "").Trim();
                                }
                            }
                            else
                            {
                                // An explicit code takes precedence over the file name and is only
                                // trimmed.
                                middleBit = code.Trim();
                            }
                            // The extension is removed here and added back below, after the
                            // timestamp when one is inserted.
                            fileName = fileName.Replace("." + fileExt1, "");
                            // With a positive OPD id and allow set, the original name is kept
                            // because the blob is moved from the code folder rather than uploaded,
                            // and both keys end in the same name. Otherwise a stamp is added:
                            // month, day, four-digit year, 12-hour time with seven fraction digits
                            // and the AM/PM marker. So "xray.jpg" becomes "xray_" plus the stamp
                            // plus ".jpg".
                            if (OpdId > 0 & allow == true)
                            {
                                fileName = fileName + "." + fileExt1.ToString();
                            }
                            else
                            {
                                fileName = fileName + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            }
                            // Each lookup hands the procedure result to long.Parse, so a result
                            // that is not a number throws and the request ends in the catch. empid
                            // stays 0 only when no lookup runs.
                            long empid = 0;
                            // OPD uploads find the employee with prc_getemployeeidfromOpdCode,
                            // which also takes the participant source type and the store location.
                            // Other types use prc_getemployeeidfromcode, which takes only the code
                            // and the organisation.
                            if (etype == "OPD")
                            {
                                if (string.IsNullOrEmpty(code))
                                {
                                    //getemployeeid from code
                                    if (validA == false)
                                    {
                                        // validA was set to false above, so this lookup runs and
                                        // uses the code taken from the file name, the same value
                                        // that names the folder.
                                        empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromOpdCode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, middleBit), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                                    }
                                }
                                else
                                {
                                    // An explicit code is passed exactly as received. The folder
                                    // name uses the trimmed copy in middleBit, so a code with
                                    // surrounding spaces reaches the procedure and the path in
                                    // different forms.
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromOpdCode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, OrgId)));
                                }

                            }
                            else
                            {
                                if (string.IsNullOrEmpty(code))
                                {
                                    //getemployeeid from code
                                    if (validA == false)
                                    {
                                        // A non-OPD upload without a code resolves the employee
                                        // from the file-name code, the same value that names the
                                        // blob folder.
                                        empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, middleBit), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                                    }
                                }
                                else
                                {
                                    // Here the organisation goes in as the OrgId text instead of
                                    // cOrgId. At this point both hold the same value, because q 0
                                    // does not reassign OrgId.
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, OrgId)));
                                }
                            }

                            // With an OPD id, the key ends in the OPD id folder, and oldFullPath
                            // points at the same name under the code folder as the place a move
                            // starts from. Example: org 12, etype OPD, sid 5, OPD id 900, code
                            // E1001 and name x.jpg give Content/12/HistoryData/OPD/5/900/x.jpg,
                            // moved from Content/12/HistoryData/OPD/5/E1001/x.jpg.
                            string filePath = "";
                            if (OpdId > 0)
                            {
                                filePath = "Content/" + OrgId + "/HistoryData/" + etype + "/" + sid + "/" + OpdId.ToString() + "/" + fileName;
                                oldFullPath = "Content/" + OrgId + "/HistoryData/" + etype + "/" + sid + "/" + middleBit + "/" + fileName;
                            }
                            else
                            {
                                filePath = "Content/" + OrgId + "/HistoryData/" + etype + "/" + sid + "/" + middleBit + "/" + fileName;
                            }
                            // A file is stored only when the batch status is 200. A 413 or 414 is
                            // written to session and answered with JSON 0 on the first file.
                            if (StatusCode == 200)
                            {
                                // For an OPD move the posted content is not sent. The blob already
                                // at oldFullPath is moved to filePath under the same name.
                                if (OpdId > 0 & allow == true)
                                {
                                    await AzureStorageProvider.MoveFileAsync(oldFullPath, filePath);
                                }
                                else
                                {
                                    // Every other history upload sends the posted file to
                                    // filePath.
                                    await AzureStorageProvider.UploadFile(file[i], filePath);
                                }

                                // The row is saved only after the blob is confirmed to exist at
                                // filePath, so the database entry follows what storage actually
                                // holds.
                                CloudBlockBlob blockBlob = container.GetBlockBlobReference(filePath ?? "");

                                bool isExist = await blockBlob.ExistsAsync();
                                if (isExist)
                                {
                                    // The row links main type eid, setup sid, the employee, the
                                    // OPD id and the participant source type to the stored name.
                                    // That name carries the timestamp unless this was an OPD move.
                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzureHistoryDatas", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName));
                                }
                            }
                            else
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            // For earlier files in the batch the loop just moves on. JSON 1 is
                            // sent only after the last file.
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 2)
                        {
                            // q 2 stores wellness activity beneficiary documents. Each is named
                            // Wabdoc_ plus the stamp plus the extension and placed under the
                            // activity id in _IdVal. fileName1 is overwritten, so the client name
                            // is not kept.
                            fileName1 = "Wabdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/WellnessActivityBeneficiary/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                // The row links the activity id to the generated name. It is
                                // written only after the upload call has returned.
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveWellnessActivityAzureDatas]", clConnObj.GetSqlParam("@rWellnessActivityId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1));
                            }
                            else
                            {
                                // Setting FileCount to 0 makes the redirect below fire on this
                                // file. A bad batch status therefore ends the request on the first
                                // file, with the code in the URL.
                                FileCount = 0;
                            }
                            if (FileCount == 0)
                            {
                                // The activity id goes through Common.Encode before it enters the
                                // update page URL. Success and failure land on the same page and
                                // differ only in errorcode, which is 200 or the failing code.
                                return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()) + "&errorcode=" + StatusCode);
                            }
                        }
                        else if (q == 3)
                        {
                            // q 3 follows the q 2 pattern for asset maintenance documents: an
                            // AMdoc_ name under the maintenance id, and a row through
                            // psaveMaintenenceAzureDatas.
                            fileName1 = "AMdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/AssetMaintainanceDocuments/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceAzureDatas]", clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (FileCount == 0)
                            {
                                // Unlike q 2, the id goes into this URL unencoded, and the status
                                // is appended the same way.
                                return LocalRedirect("~/Pages/FinancialManagement/AssetManagement/AssetMaintanance/Update?id=" + _IdVal + "&errorcode=" + StatusCode);
                            }
                        }
                        else if (q == 4)
                        {
                            // q 4 stores examination request documents in the same pattern, with a
                            // Reqdoc_ name under the request id.
                            fileName1 = "Reqdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]", clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (FileCount == 0)
                            {
                                // The redirect goes to the site root and carries no error code in
                                // either case.
                                return LocalRedirect("~/");
                            }
                        }
                        else if (q == 5)
                        {
                            // q 5 stores expense documents and records them with rtypeId 3, the
                            // value the Azure branches pass. In disk mode, q 5 passes 3, 2 or 1
                            // depending on the configuration.
                            fileName1 = "Expdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/ExpenseDocuments/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]", clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/Pages/FinancialManagement/Accounting/Expense/Update?id=" + _IdVal + "&errorcode=" + StatusCode);
                            }
                        }
                        else if (q == 6)
                        {
                            // q 6 stores health connect documents and answers in JSON instead of a
                            // redirect: 0 as soon as the status is bad, 1 after the last file.
                            fileName1 = "HealthConnectdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/HealthConnectDocuments/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]", clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3));
                            }
                            else
                            {
                                FileCount = 0;
                                // This test can only be reached when StatusCode is not 200, so a
                                // failed batch answers 0 here before the FileCount test is
                                // reached.
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 7)
                        {
                            // q 7 stores employee medical documents under the employee folder
                            // named by sid. eid and etype are passed on unchanged as the remark
                            // and the group id of the row.
                            string empIDMedical = eid;
                            string typeIdMedical = etype;

                            string originalFileNameWithoutExtension = Path.GetFileNameWithoutExtension(file[i].FileName);

                            // Unlike most branches, the client name stays in front of the stamp,
                            // so "blood.pdf" becomes "blood_" plus the stamp plus ".pdf".
                            fileName1 = originalFileNameWithoutExtension + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/EmployeeMedicalDocuments/" + sid + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);

                                // The procedure returns rows typed as
                                // UploadEmployeeMedicalDocumentOut. The list is replaced, not
                                // appended, for each file, so the answer after the last file
                                // carries only the rows from that last call.
                                var outputResult = await clConnObj.ExecuteSQLAsync<UploadEmployeeMedicalDocumentOut>("sHrm.pMobEmployeeMedicalDocumentUpload", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, sid), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"), clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, fileName1), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId), clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, empIDMedical), clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, typeIdMedical));

                                if (outputResult != null)
                                {
                                    uploadEmployeeMedicalDocumentOutsList = outputResult.ToList();
                                }
                            }
                            else
                            {
                                FileCount = 0;

                                if (StatusCode != 200)
                                {
                                    // The status is written to session before the JSON 0.
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                // For q 7 the answer is the row list rather than a number.
                                return new JsonResult(uploadEmployeeMedicalDocumentOutsList);
                            }
                        }
                        else if (q == 8)
                        {
                            // q 8 treats eid as the first aid inspection id for both the folder
                            // and the row. _IdVal plays no part in this branch.
                            string firstAidInspectionId = eid;
                            fileName1 = "FirstAidInspectiondoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/FirstAidInspectionDocuments/" + firstAidInspectionId + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                // The row takes the inspection id as a bigint, the generated name,
                                // and type 3.
                                clConnObj.ExecuteNonQuerySQL("[sProcurement].[psaveFirstAidInspectionDatas]", clConnObj.GetSqlParam("@rFirstAidInspectionId", SqlDbType.BigInt, firstAidInspectionId), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (FileCount == 0)
                            {
                                // The inspection id is encoded for the URL, and errorString
                                // supplies the "&errorcode=" prefix in front of the status.
                                return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId) + errorString + StatusCode);
                            }
                        }
                        else if (q == 11)
                        {
                            // q 11 builds the local folder
                            // wwwroot/Content/{org}//DocumentManagement/{randomstr}/ one level at
                            // a time and creates each missing level. Both arms of each test append
                            // the same suffix. For org 12 and random text abc the result is
                            // "wwwroot/Content/12//DocumentManagement/abc/", doubled separator
                            // included.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/DocumentManagement";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            // The stored name is only the stamp and the extension, so the client
                            // name is not kept. Files from one request share the folder and differ
                            // only in their stamp.
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                // UploadImage's result replaces StatusCode. A 413 is answered as
                                // JSON 413 and any other non-200 value as 0, so the client can
                                // tell a size problem apart from other failures.
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            // The folder path is kept in session under FilePath. This branch
                            // writes no database row.
                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 12)
                        {
                            // q 12 stores document management files in Azure under
                            // Content/{org}/DocumentManagement/ with a stamp-only name. The name
                            // is put into session as FileName before the status test, so it is set
                            // even when the upload is skipped.
                            string Filename1 = "";
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/DocumentManagement/" + Filename1;
                            this.HttpContext.Session.SetString("FileName", Filename1);

                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                            }
                            else
                            {
                                FileCount = 0;
                                // JSON 413 and JSON 0 let the client tell an oversized batch apart
                                // from other failures.
                                if (StatusCode == 413)
                                {
                                    return new JsonResult(413);
                                }
                                if (StatusCode != 200 && StatusCode != 413)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 13)
                        {
                            // q 13 stores body part images on local disk in every storage mode,
                            // and the extension of the file decides a type flag that is saved with
                            // the row.
                            int ExtensionTypeFlag = 0;

                            var httpRequest = httpContextAccessor.HttpContext;
                            // The first form file is read on every iteration instead of file[i],
                            // so each pass of a multi-file batch handles that same first file.
                            var files = httpRequest.Request.Form.Files[0];

                            var filename = Path.GetFileName(files.FileName);
                            var exten = Path.GetExtension(filename);

                            string uploadFiles = "";

                            uploadFiles = "wwwroot/Content/";

                            // The folder is wwwroot/Content/{org}/BodyPart/{Name}/, where Name is
                            // a posted form field, and every missing level is created on the way.
                            if (!Directory.Exists(uploadFiles + cOrgId))
                            {
                                Directory.CreateDirectory(uploadFiles + cOrgId);
                                uploadFiles = uploadFiles + cOrgId + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + cOrgId + "/";
                            }

                            uploadFiles = uploadFiles + "BodyPart";
                            if (!Directory.Exists(uploadFiles))
                            {
                                Directory.CreateDirectory(uploadFiles);
                                uploadFiles = uploadFiles + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + "/";
                            }

                            // Path.GetFileName keeps only the text after the last separator of the
                            // Name field, so "a/b" becomes "b".
                            uploadFiles = uploadFiles + Path.GetFileName(httpRequest.Request.Form["Name"].ToString());
                            if (!Directory.Exists(uploadFiles))
                            {
                                Directory.CreateDirectory(uploadFiles);
                                uploadFiles = uploadFiles + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + "/";
                            }

                            byte[] downloadBytes;
                            // The whole file is read into memory and stored in session under
                            // BodyPart as raw bytes. The length is cast to int, so this step needs
                            // a file smaller than int.MaxValue bytes.
                            using (var binaryReader = new BinaryReader(files.OpenReadStream()))
                            {
                                //downloadBytes is containing Image content
                                downloadBytes = binaryReader.ReadBytes((int)files.Length);
                            }
                            //set BodyPart Image as Session
                            httpRequest.Session.Set("BodyPart", downloadBytes);

                            Common common = new Common(strConnectionString);
                            // The extension sets ExtensionTypeFlag: 1 image, 2 sound, 3 video, 4
                            // Word, 5 PDF, 6 Excel, 7 PowerPoint, 8 .EXE, and 0 for anything else.
                            // For example, "knee.jpeg" gives 1 and "knee.tif" gives 0.
                            string[] photoExt = new string[] { ".PNG", ".JPG", ".JPEG", ".BMP", ".GIF" };
                            string[] soundExt = new string[] { ".WAV", ".MID", ".MIDI", ".WMA", ".MP3", ".OGG", ".RMA" };
                            string[] movieExt = new string[] { ".AVI", ".MP4", ".DIVX", ".WMV" };
                            string[] wordExt = new string[] { ".DOC", ".DOCX" };
                            string[] pdfExt = new string[] { ".PDF" };
                            string[] exeExt = new string[] { ".EXE" };
                            string[] xlsExt = new string[] { ".XLS", ".XLSX" };
                            string[] pptExt = new string[] { ".PPT", ".PPTX" };

                            if (photoExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 1;
                            }
                            else if (soundExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 2;
                            }
                            else if (movieExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 3;
                            }
                            else if (wordExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 4;
                            }
                            else if (pdfExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 5;
                            }
                            else if (xlsExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 6;
                            }
                            else if (pptExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 7;
                            }
                            else if (exeExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 8;
                            }

                            if (StatusCode == 200)
                            {
                                // UploadImage is given the client's own file name, not a stamped
                                // one. Only a 400 result returns before the row is written.
                                StatusCode = await UploadImage(filename, files, uploadFiles);

                                if (StatusCode == 400)
                                {
                                    return new JsonResult(0);
                                }
                                // The row is keyed by the session id from
                                // SecuritySession.UserProfile and carries the name, the type flag
                                // and type 3.
                                clConnObj.ExecuteNonQuerySQL("prc_saveBodyPartImages", clConnObj.GetSqlParam("@sessionid", SqlDbType.VarChar, SecuritySession.UserProfile.SessionId), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, filename), clConnObj.GetSqlParam("@flag", SqlDbType.Int, ExtensionTypeFlag.ToString()), clConnObj.GetSqlParam("@typeid", SqlDbType.Int, "3"));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            // Every non-200 result after the save answers 0, so the client sees
                            // the failure even though the row exists.
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 14)
                        {
                            // q 14 stores initial problem description files. The row takes the
                            // store location, the user and the obsolete flag from the controller's
                            // members, and OrgId, which still holds the organisation id text here.
                            fileName1 = "IntitalProblemDescriptiondoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/InitialProblemDescriptionDocuments/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pInitialProblemDescriptionFileAdd]", clConnObj.GetSqlParam("@rProblemDescriptionId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
                            }
                            else
                            {
                                FileCount = 0;

                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 15)
                        {
                            // q 15 stores prevent-occurrence documents. allow is passed as
                            // @rIsObsolete in text form, so the procedure receives "True" or
                            // "False".
                            fileName1 = "PreventOccurrencedoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/PreventOccurrence/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);

                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pPreventOccurrenceDocumentsAdd]", clConnObj.GetSqlParam("@rPreventOccurenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, StoreLocationId), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, allow.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, UserId));
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 16)
                        {
                            // q 16 stores worker profile documents and answers 413 separately from
                            // other failures, as q 11 and q 12 do.
                            fileName1 = "WorkerProfile_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/WorkerProfile/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sPermit].[pSaveWorkerProfileDatas]", clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3));
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode == 413)
                                {
                                    return new JsonResult(413);
                                }
                                if (StatusCode != 200 && StatusCode != 413)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 17)
                        {
                            // q 17 builds wwwroot/Content/{org}//ObservationFiles/{randomstr}/ on
                            // local disk in the same way as q 11, and keeps the folder in session
                            // as FilePath.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/ObservationFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {

                                return new JsonResult(1);
                            }
                        }
                        else if (q == 18)
                        {
                            // q 18 stores accident log photos under the accident id and records
                            // them through prc_saveAzzureIncidentphotos.
                            fileName1 = "AccidentLog_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/AccidentLog/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("prc_saveAzzureIncidentphotos", clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, fileName1));
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    // A failure stores the status in session before JSON 0, so a
                                    // later read of StatusCode sees 413 or 414.
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 19)
                        {
                            // q 19 builds a HiraDocuments folder under the request's random name
                            // in the same way as q 11.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/HiraDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }
                            // API callers skip the session write because they receive the folder
                            // path in the answer itself.
                            if (!IsSendByAPI)
                            {
                                this.HttpContext.Session.SetString("FilePath", OrgId);
                            }

                            if (FileCount == 0)
                            {
                                // Every file in the request shares the folder, so the path
                                // returned after the last file covers the whole batch. Browser
                                // callers get 1.
                                return new JsonResult(IsSendByAPI ? OrgId : 1);
                            }
                        }
                        else if (q == 20)
                        {
                            //Accommodation
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // A given eid replaces the random folder name, so several requests
                                // can add files to the same accommodation folder. Without eid,
                                // each request gets its own folder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AccommodationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            // The stamp-only name keeps files apart inside a folder that several
                            // requests may share.
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            // TempFolder holds the folder path and the folder name joined by a
                            // comma, for example
                            // "wwwroot/Content/12/AccommodationDocuments/abc/,abc".
                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 21)
                        {
                            //Sick Leave
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 21 sick leave follows q 20 with a SickLeaveDocuments folder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "SickLeaveDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            // The name is SickLeaveDoc_ plus the client name without extension
                            // plus the stamp, with no separator before the stamp. So "note.pdf"
                            // becomes "SickLeaveDoc_note" plus the stamp plus ".pdf".
                            Filename1 = "SickLeaveDoc_" + fileName1 + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 22)
                        {
                            //Appointment
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 22 appointment documents use the same shared-folder scheme
                                // with an AppointmentDocuments folder and the AppointmentDoc_
                                // prefix.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AppointmentDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = "AppointmentDoc_" + fileName1 + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 23)
                        {
                            //Communication
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 23 communication documents use the same scheme with a
                                // CommunicationDocuments folder and the CommunicationDoc_ prefix.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "CommunicationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = "CommunicationDoc_" + fileName1 + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 24)
                        {
                            //Media and Library
                            OrgId = "wwwroot/Content/";
                            // q 24 writes health library files to
                            // wwwroot/Content/{org}//HealthLibraryFiles/{randomstr}/ on local
                            // disk, even in Azure mode.
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/HealthLibraryFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            // The client name is split by hand, so "guide.pdf" gives fileExt2
                            // "guide" and fileExt3 "pdf". The new name then uses a shorter stamp
                            // with three fraction digits and the original extension in its
                            // original case: "guide_" plus the stamp plus ".pdf".
                            var fileExt2 = Path.GetFileName(file[i].FileName);
                            string fileExt3 = Path.GetExtension(fileExt2).Replace(".", "");
                            fileExt2 = fileExt2.Replace("." + fileExt3, "");
                            Filename1 = fileExt2 + "_" + String.Format("{0:MMddyyyyhhmmssffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 25)
                        {
                            //For Provider Appointment after Review
                            if (string.IsNullOrEmpty(code))
                            {
                                // Without a code, q 25 answers 1 straight away and stores nothing.
                                return new JsonResult(1);
                            }
                            // Both arms of this test return, so q 25 handles only the first file
                            // of a batch.
                            if (StatusCode == 200)
                            {
                                // The name joins code, sid and the stamp. Code E1001 and sid 5
                                // give "E1001_5_" plus the stamp plus the extension, and the blob
                                // goes under the appointment id.
                                Filename = code + "_" + sid + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                                var ImagePath = "Content/" + OrgId + "/ProviderAppointmentDocuments/" + _IdVal.ToString() + "/" + Filename;

                                await AzureStorageProvider.UploadFile(file[i], ImagePath);
                                // eid carries the path of an earlier local file. It is deleted
                                // only after the new blob is uploaded, and only when the path
                                // resolves inside this organisation's content folders and the file
                                // exists.
                                if (IsWithinContentFolder(eid) && System.IO.File.Exists(eid))
                                {
                                    System.IO.File.Delete(eid);
                                }
                                // The row records config id 3, the user, the OrgId text and the
                                // new name against the appointment id.
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]", clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, Filename));
                                return new JsonResult(1);
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                }
                                return new JsonResult(0);
                            }
                        }
                        else if (q == 26)
                        {
                            // For Appointment Examination Template Integration
                            int StatusId = 594;//Submitted
                            // q 26 keeps the client file name. The template row is saved first,
                            // because its result supplies the two folder levels of the blob key.
                            Filename = file[i].FileName;

                            DataTable dt1 = new DataTable();
                            // The procedure saves a row with status 594, the type from eid and the
                            // setup group from sid. Row i of its first table then gives column 1
                            // and column 0 for the path. The branch returns on the first file, so
                            // row 0 is the one read, and an empty table throws into the catch.
                            DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pAppointmentExaminationTemplateSave]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, Filename), clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId), clConnObj.GetSqlParam("@rType", SqlDbType.VarChar, eid.ToString()), clConnObj.GetSqlParam("@rSetUpGroupId", SqlDbType.Int, sid.ToString()));
                            dt1 = ds.Tables[0];
                            string ImagePath = "Content/" + OrgId + "/AppoinmentExaminationTemplate/" + dt1.Rows[i][1].ToString() + "/" + dt1.Rows[i][0].ToString() + "/" + Filename;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], ImagePath);
                                return new JsonResult(1);
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 27)
                        {
                            // q 27 writes audit documents to
                            // wwwroot/Content/{org}//AuditDocuments/{randomstr}/ with stamp-only
                            // names. Every failure, 413 included, answers 0.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/AuditDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }

                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 28)
                        {
                            // q 28 stores each examination template under its client name in the
                            // flat Examinationtemplates folder, so a second upload with the same
                            // name gets the same key.
                            Filename = file[i].FileName;
                            string filePath = "Content/" + OrgId + "/Examinationtemplates/" + Filename;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                // _IdVal is passed as the screen id, together with type 3, the
                                // user and the organisation.
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]", clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 29)
                        {
                            // q 29 biomedical waste documents follow the prefix-plus-stamp pattern
                            // under the record id and answer in JSON.
                            fileName1 = "BioMedicalWaste_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            string filePath = "Content/" + OrgId + "/BioMedicalWaste/" + _IdVal.ToString() + "/" + fileName1;
                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]", clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3));
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 30)
                        {
                            // q 30 initial incident report files follow the folder and API-return
                            // rules of q 19, under an InitialIncidentReport folder.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/InitialIncidentReport";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }
                            if (!IsSendByAPI)
                            {
                                this.HttpContext.Session.SetString("FilePath", OrgId);
                            }

                            if (FileCount == 0)
                            {
                                return new JsonResult(IsSendByAPI ? OrgId : 1);
                            }
                        }
                        else if (q == 31)
                        {
                            // Like q 24, q 31 asset master files keep the client name in front of
                            // a stamp with three fraction digits. Any failure, 413 included,
                            // answers 0.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/AssetMasterFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            var fileExt2 = Path.GetFileName(file[i].FileName);
                            string fileExt3 = Path.GetExtension(fileExt2).Replace(".", "");
                            fileExt2 = fileExt2.Replace("." + fileExt3, "");
                            Filename1 = fileExt2 + "_" + String.Format("{0:MMddyyyyhhmmssffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 32)
                        {
                            // q 32 stores an import workbook under its client name and passes
                            // _IdVal as @method to pImportExaminationAllSheets, together with
                            // config type 3, the user, the organisation and the store location.
                            Filename = file[i].FileName;

                            string filePath = "Content/" + OrgId + "/ImportExaminationAllSheets/" + Filename;

                            if (StatusCode == 200)
                            {
                                await AzureStorageProvider.UploadFile(file[i], filePath);

                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pImportExaminationAllSheets]", clConnObj.GetSqlParam("@method", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename), clConnObj.GetSqlParam("@ConfigurationTypeId", SqlDbType.Int, 3), clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, UserId), clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, cOrgId), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId));
                            }
                            else
                            {
                                FileCount = 0;

                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 33)
                        {
                            //Wellness Appointment
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 33 wellness appointment documents reuse the eid-or-random
                                // shared folder scheme of q 20 to 23, with the
                                // WellnessAppointmentDoc_ prefix.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "WellnessAppointmentDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = "WellnessAppointmentDoc_" + fileName1 + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 35)
                        {
                            // q 35 wellness program documents keep the client name and the full
                            // stamp, store the folder as FilePath and write no row.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/WellnessProgramDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 36)
                        {
                            //Wellness Consulation
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 36 wellness consultation documents use the shared-folder
                                // scheme but keep the path under their own session key, so
                                // TempFolder is left as it was.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "WellnessConsultationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("WellnessConsultationTempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 37)
                        {
                            //Travel Advisory
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 37 travel advisory documents work like q 36 and keep the path
                                // under TravelAdvisoryTempFolder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "TravelAdvisoryDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            string Filename1 = "";
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TravelAdvisoryTempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else
                        {
                            // Any other q, such as 1, 9, 10 or 34, lands here and is handled as a
                            // letter issue document: an Empdoc_ name plus the stamp under
                            // LetterIssue/{letter}/{code}/.
                            Filename = "Empdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            string ImagePath = "Content/" + OrgId + "/LetterIssue/" + letter + "/" + code + "/" + Filename;

                            long empid = 0;
                            await AzureStorageProvider.UploadFile(file[i], ImagePath);

                            if (StatusCode == 200)
                            {
                                // The employee is found by code, with the OrgId text as the
                                // organisation. The row then links the employee, the letter id in
                                // _IdVal and the stored name.
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, OrgId)));

                                clConnObj.ExecuteNonQuerySQL("prc_saveAzureLetterIssueDatas", clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename));
                            }
                            else
                            {

                                // A bad status is written to session, and the zeroed FileCount
                                // triggers the root redirect on this file.
                                FileCount = 0;
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/");
                            }
                        }
                    }
                    else if (q != 0)
                    {
                        // Disk mode. OrgId again starts as the organisation id text, and Filename1
                        // holds each branch's generated name. Most branches choose DocumentPath
                        // for "Different Drive" and wwwroot/Content for null or any other value.
                        string OrgId = cOrgId.ToString();
                        string Filename1;
                        if (q == 2)
                        {
                            // Disk branches stamp names in UTC with the invariant culture, so the
                            // marker is always AM or PM. The Azure branches use local time and the
                            // current culture.
                            Filename1 = "Wabdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                // With no configuration, the file goes under wwwroot and the row
                                // goes through the Azure save procedure. "Different Drive" writes
                                // under DocumentPath and uses the Outside procedure. Any other
                                // value writes under wwwroot and uses psaveWellnessActivityDatas.
                                if (UploadConfiguration == null)
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/WellnessActivityBeneficiary/" + _IdVal.ToString();
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    // Only a 400 from UploadImage redirects with the error here;
                                    // for any other result the branch goes on to save the row.
                                    if (StatusCode == 400)
                                    {
                                        return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()) + errorString + StatusCode);
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveWellnessActivityAzureDatas]", clConnObj.GetSqlParam("@rWellnessActivityId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                                }
                                else if (UploadConfiguration == "Different Drive")
                                {
                                    string ImagePath = DocumentPath + "/" + cOrgId + "/WellnessActivityBeneficiary/" + _IdVal.ToString();
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()) + errorString + StatusCode);
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveWellnessActivityDatasOutside]", clConnObj.GetSqlParam("@rWellnessActivityId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                                }
                                else
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/WellnessActivityBeneficiary/" + _IdVal.ToString();
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()) + errorString + StatusCode);
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveWellnessActivityDatas]", clConnObj.GetSqlParam("@rWellnessActivityId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                                }
                            }
                            else
                            {
                                FileCount = 0;
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()) + errorString + StatusCode);
                                }
                            }
                            // A successful batch redirects to the update page without an errorcode
                            // parameter.
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/Pages/Support/Utility/WellnessActivityBeneficiary/Update?wellnessactivityid=" + Common.Encode(_IdVal.ToString()));
                            }
                        }
                        else if (q == 3)
                        {
                            // q 3 on disk has only two targets. "Different Drive" uses
                            // DocumentPath and the Outside procedure, and every other value, null
                            // included, uses wwwroot.
                            Filename1 = "AMdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/AssetMaintainanceDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                // Any non-200 result, whether from the batch checks or from
                                // UploadImage, redirects with the code before the row, so a failed
                                // file leaves no row.
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/FinancialManagement/AssetManagement/AssetMaintanance/Update?id=" + _IdVal + errorString + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceDatasOutside]", clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/AssetMaintainanceDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/FinancialManagement/AssetManagement/AssetMaintanance/Update?id=" + _IdVal + errorString + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceDatas]", clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/Pages/FinancialManagement/AssetManagement/AssetMaintanance/Update?id=" + _IdVal);
                            }
                        }
                        else if (q == 4)
                        {
                            // q 4 on disk writes under wwwroot for null and for unknown values,
                            // but the two record through different procedures. Every failure goes
                            // to MyDashboard with errorcode.
                            Filename1 = "Reqdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/main/baseframework/MyDashboard?errorcode=" + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]", clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/main/baseframework/MyDashboard?errorcode=" + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestDatasOutside]", clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ExaminationRequestDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/main/baseframework/MyDashboard?errorcode=" + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestDatas]", clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1));
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/");
                            }
                        }
                        else if (q == 5)
                        {
                            // q 5 on disk passes rtypeId 3 for null, 2 for "Different Drive" and 1
                            // for any other value. The folder is ExpenseDocuments/{_IdVal} under
                            // the chosen root.
                            Filename1 = "Expdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ExpenseDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/FinancialManagement/Accounting/Expense/Update?id=" + _IdVal + errorString + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]", clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/ExpenseDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/FinancialManagement/Accounting/Expense/Update?id=" + _IdVal + errorString + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]", clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ExpenseDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return LocalRedirect("~/Pages/FinancialManagement/Accounting/Expense/Update?id=" + _IdVal + errorString + StatusCode);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]", clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"));
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/Pages/FinancialManagement/Accounting/Expense/Update?id=" + _IdVal);
                            }
                        }
                        else if (q == 6)
                        {
                            // q 6 on disk uses the same three-way choice, with rtypeId 3, 2 or 1,
                            // and answers JSON 0 on any failure.
                            Filename1 = "HealthConnectdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/HealthConnectDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]", clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/HealthConnectDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]", clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/HealthConnectDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]", clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 7)
                        {
                            // q 7 on disk stores under the employee folder sid in every
                            // configuration and calls the same procedure with rtypeId 3, 2 or 1.
                            string empIDMedical = eid;
                            string typeIdMedical = etype;
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                if (UploadConfiguration == null)
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/EmployeeMedicalDocuments/" + sid;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        // A 400 result is written to session before JSON 0.
                                        this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                        return new JsonResult(0);
                                    }
                                    var outputResult = await clConnObj.ExecuteSQLAsync<UploadEmployeeMedicalDocumentOut>("sHrm.pMobEmployeeMedicalDocumentUpload", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, sid), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"), clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, Filename1), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId), clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, empIDMedical), clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, typeIdMedical));
                                    if (outputResult != null)
                                    {
                                        uploadEmployeeMedicalDocumentOutsList = outputResult.ToList();
                                    }
                                }
                                else if (UploadConfiguration == "Different Drive")
                                {
                                    string ImagePath = DocumentPath + "/" + cOrgId + "/EmployeeMedicalDocuments/" + sid;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                        return new JsonResult(0);
                                    }
                                    var outputResult = await clConnObj.ExecuteSQLAsync<UploadEmployeeMedicalDocumentOut>("sHrm.pMobEmployeeMedicalDocumentUpload", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, sid), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, Filename1), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId), clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, empIDMedical), clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, typeIdMedical));
                                    if (outputResult != null)
                                    {
                                        uploadEmployeeMedicalDocumentOutsList = outputResult.ToList();
                                    }
                                }
                                else
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/EmployeeMedicalDocuments/" + sid;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                        return new JsonResult(0);
                                    }
                                    var outputResult = await clConnObj.ExecuteSQLAsync<UploadEmployeeMedicalDocumentOut>("sHrm.pMobEmployeeMedicalDocumentUpload", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, sid), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, Filename1), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId), clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, empIDMedical), clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, typeIdMedical));
                                    if (outputResult != null)
                                    {
                                        uploadEmployeeMedicalDocumentOutsList = outputResult.ToList();
                                    }
                                }
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            // This test catches a bad batch status that skipped storage and any
                            // non-400 upload failure, and it answers 0.
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(uploadEmployeeMedicalDocumentOutsList);
                            }
                        }
                        else if (q == 8)
                        {
                            // q 8 on disk stores under the inspection id taken from eid and passes
                            // the name parameter with a size of 200.
                            string firstAidInspectionId = eid;
                            Filename1 = "FirstAidInspectiondoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                if (UploadConfiguration == null)
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/FirstAidInspectionDocuments/" + firstAidInspectionId;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId) + errorString + StatusCode);
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sProcurement].[psaveFirstAidInspectionDatas]", clConnObj.GetSqlParam("@rFirstAidInspectionId", SqlDbType.BigInt, firstAidInspectionId), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, 200, Filename1));
                                }
                                else if (UploadConfiguration == "Different Drive")
                                {
                                    string ImagePath = DocumentPath + "/" + cOrgId + "/FirstAidInspectionDocuments/" + firstAidInspectionId;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        // This redirect writes 400 literally because this arm only
                                        // runs for that result.
                                        return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId) + "&errorcode=400");
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sProcurement].[psaveFirstAidInspectionDatas]", clConnObj.GetSqlParam("@rFirstAidInspectionId", SqlDbType.BigInt, firstAidInspectionId), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, 200, Filename1));
                                }
                                else
                                {
                                    string ImagePath = "wwwroot/Content/" + cOrgId + "/FirstAidInspectionDocuments/" + firstAidInspectionId;
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                    if (StatusCode == 400)
                                    {
                                        return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId) + "&errorcode=400");
                                    }
                                    clConnObj.ExecuteNonQuerySQL("[sProcurement].[psaveFirstAidInspectionDatas]", clConnObj.GetSqlParam("@rFirstAidInspectionId", SqlDbType.BigInt, firstAidInspectionId), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, 200, Filename1));
                                }
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (StatusCode != 200)
                            {
                                // Any other non-200 result redirects to the inspection page with
                                // its code.
                                return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId) + errorString + StatusCode);
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/Pages/MaterialManagement/Procurement/FirstAidInspection/Update?Id=" + Common.Encode(firstAidInspectionId));
                            }
                        }
                        else if (q == 11)
                        {
                            // q 11 on disk matches the Azure-mode q 11, except that the extension
                            // comes from Path.GetExtension with its original case.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/DocumentManagement";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 12)
                        {
                            // q 12 on disk writes straight into
                            // wwwroot/Content/{org}//DocumentManagement/ with no random subfolder,
                            // and it puts the name into session only after a successful upload.
                            string ImagePath = "wwwroot/Content/";
                            if (!Directory.Exists(ImagePath + cOrgId))
                            {
                                Directory.CreateDirectory(ImagePath + cOrgId);
                                ImagePath = ImagePath + cOrgId + "/";
                            }
                            else
                            {
                                ImagePath = ImagePath + cOrgId + "/";
                            }
                            ImagePath = ImagePath + "/DocumentManagement";
                            if (!Directory.Exists(ImagePath))
                            {
                                Directory.CreateDirectory(ImagePath);
                                ImagePath = ImagePath + "/";
                            }
                            else
                            {
                                ImagePath = ImagePath + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }
                            this.HttpContext.Session.SetString("FileName", Filename1);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 13)
                        {
                            // q 13 on disk repeats the Azure-mode body part branch, including the
                            // session copy of the bytes and the type flag.
                            int ExtensionTypeFlag = 0;

                            var httpRequest = httpContextAccessor.HttpContext;
                            var files = httpRequest.Request.Form.Files[0];

                            var filename = Path.GetFileName(files.FileName);
                            var exten = Path.GetExtension(filename);

                            string uploadFiles = "";

                            uploadFiles = "wwwroot/Content/";

                            if (!Directory.Exists(uploadFiles + cOrgId))
                            {
                                Directory.CreateDirectory(uploadFiles + cOrgId);
                                uploadFiles = uploadFiles + cOrgId + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + cOrgId + "/";
                            }

                            uploadFiles = uploadFiles + "BodyPart";
                            if (!Directory.Exists(uploadFiles))
                            {
                                Directory.CreateDirectory(uploadFiles);
                                uploadFiles = uploadFiles + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + "/";
                            }

                            uploadFiles = uploadFiles + Path.GetFileName(httpRequest.Request.Form["Name"].ToString());
                            if (!Directory.Exists(uploadFiles))
                            {
                                Directory.CreateDirectory(uploadFiles);
                                uploadFiles = uploadFiles + "/";
                            }
                            else
                            {
                                uploadFiles = uploadFiles + "/";
                            }

                            byte[] downloadBytes;
                            using (var binaryReader = new BinaryReader(files.OpenReadStream()))
                            {
                                //downloadBytes is containing Image content
                                downloadBytes = binaryReader.ReadBytes((int)files.Length);
                            }
                            //set BodyPart Image as Session
                            httpRequest.Session.Set("BodyPart", downloadBytes);

                            Common common = new Common(strConnectionString);
                            string[] photoExt = new string[] { ".PNG", ".JPG", ".JPEG", ".BMP", ".GIF" };
                            string[] soundExt = new string[] { ".WAV", ".MID", ".MIDI", ".WMA", ".MP3", ".OGG", ".RMA" };
                            string[] movieExt = new string[] { ".AVI", ".MP4", ".DIVX", ".WMV" };
                            string[] wordExt = new string[] { ".DOC", ".DOCX" };
                            string[] pdfExt = new string[] { ".PDF" };
                            string[] exeExt = new string[] { ".EXE" };
                            string[] xlsExt = new string[] { ".XLS", ".XLSX" };
                            string[] pptExt = new string[] { ".PPT", ".PPTX" };

                            if (photoExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 1;
                            }
                            else if (soundExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 2;
                            }
                            else if (movieExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 3;
                            }
                            else if (wordExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 4;
                            }
                            else if (pdfExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 5;
                            }
                            else if (xlsExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 6;
                            }
                            else if (pptExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 7;
                            }
                            else if (exeExt.Contains(exten.ToUpper(), StringComparer.OrdinalIgnoreCase))
                            {
                                ExtensionTypeFlag = 8;
                            }

                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(filename, files, uploadFiles);

                                if (StatusCode == 400)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveBodyPartImages", clConnObj.GetSqlParam("@sessionid", SqlDbType.VarChar, SecuritySession.UserProfile.SessionId), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, filename), clConnObj.GetSqlParam("@flag", SqlDbType.Int, ExtensionTypeFlag.ToString()), clConnObj.GetSqlParam("@typeid", SqlDbType.Int, "3"));
                            }
                            else
                            {
                                FileCount = 0;
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 14)
                        {
                            // q 14 on disk records the file with @rTypeId 3, 2 or 1 according to
                            // the configuration, under an InitialProblemDescriptionDocuments
                            // folder named by _IdVal.
                            Filename1 = "InitialProblemDescriptiondoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = DocumentPath + "/" + OrgId + "/InitialProblemDescriptionDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pInitialProblemDescriptionFileAdd]", clConnObj.GetSqlParam("@rProblemDescriptionId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, "3"), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + OrgId + "/InitialProblemDescriptionDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pInitialProblemDescriptionFileAdd]", clConnObj.GetSqlParam("@rProblemDescriptionId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + OrgId + "/InitialProblemDescriptionDocuments/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pInitialProblemDescriptionFileAdd]", clConnObj.GetSqlParam("@rProblemDescriptionId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 15)
                        {
                            // q 15 on disk passes allow as the obsolete flag and 3, 2 or 1 as the
                            // configuration type, under PreventOccurrence/{_IdVal}.
                            Filename1 = "PreventOccurrencedoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + OrgId + "/PreventOccurrence/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pPreventOccurrenceDocumentsAdd]", clConnObj.GetSqlParam("@rPreventOccurenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, "3"), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, allow.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, UserId.ToString()));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + OrgId + "/PreventOccurrence/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pPreventOccurrenceDocumentsAdd]", clConnObj.GetSqlParam("@rPreventOccurenceId", SqlDbType.Int, eid), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, allow.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, UserId.ToString()));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + OrgId + "/PreventOccurrence/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSafety].[pPreventOccurrenceDocumentsAdd]", clConnObj.GetSqlParam("@rPreventOccurenceId", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, allow.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.VarChar, UserId.ToString()));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 16)
                        {
                            // q 16 on disk keeps the split between 413 and 0 in every
                            // configuration, and the row carries rtypeId 3, 2 or 1.
                            Filename1 = "WorkerProfile_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/WorkerProfile/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode == 413)
                                {
                                    return new JsonResult(413);
                                }
                                if (StatusCode != 200 && StatusCode != 413)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sPermit].[pSaveWorkerProfileDatas]", clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/WorkerProfile/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode == 413)
                                {
                                    return new JsonResult(413);
                                }
                                if (StatusCode != 200 && StatusCode != 413)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sPermit].[pSaveWorkerProfileDatas]", clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/WorkerProfile/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode == 413)
                                {
                                    return new JsonResult(413);
                                }
                                if (StatusCode != 200 && StatusCode != 413)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sPermit].[pSaveWorkerProfileDatas]", clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 17)
                        {
                            // q 17 on disk matches the Azure-mode q 17, apart from how the
                            // extension is appended.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "/ObservationFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 18)
                        {
                            // The first part of q 18 on disk builds
                            // wwwroot/Content/{org}//AccidentLog/{id}. Only the "Local Drive" case
                            // writes there; null uses a separately built wwwroot path and
                            // "Different Drive" uses DocumentPath.
                            string ImagePath = "wwwroot/Content/";
                            if (!Directory.Exists(ImagePath + cOrgId))
                            {
                                Directory.CreateDirectory(ImagePath + cOrgId);
                                ImagePath = ImagePath + cOrgId + "/";
                            }
                            else
                            {
                                ImagePath = ImagePath + cOrgId + "/";
                            }
                            if (!Directory.Exists(ImagePath + "/AccidentLog"))
                            {
                                Directory.CreateDirectory(ImagePath);
                                ImagePath = ImagePath + "/AccidentLog";
                            }
                            else
                            {
                                ImagePath = ImagePath + "/AccidentLog";
                            }
                            string accidentId = _IdVal.ToString();
                            if (!System.IO.File.Exists(ImagePath + "/" + accidentId))
                            {
                                Directory.CreateDirectory(ImagePath + "/" + accidentId);
                                ImagePath = ImagePath + "/" + accidentId;
                            }
                            else
                            {
                                ImagePath = ImagePath + "/" + accidentId;
                            }
                            // The bare extension, without its dot, is passed only to the
                            // "Different Drive" procedure, as @rext.
                            string accidentFileExt = Path.GetExtension(file[i].FileName).Replace(".", "");
                            string accidentFileName = "AccidentLog_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            // A configuration value other than these three stores nothing for this
                            // file, yet the root redirect still follows on the last file.
                            if (UploadConfiguration == null)
                            {
                                string accidentPath = "wwwroot/Content/" + cOrgId + "/AccidentLog/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(accidentFileName, file[i], accidentPath);
                                }
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveIncidentphotos", clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, accidentFileName));
                            }
                            else if (UploadConfiguration == "Local Drive")
                            {
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(accidentFileName, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveIncidentphotos", clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, accidentFileName));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string accidentPath = DocumentPath + "/" + cOrgId + "/AccidentLog/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(accidentFileName, file[i], accidentPath);
                                }
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveIncidentOutSidephotos", clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, accidentFileName), clConnObj.GetSqlParam("@rext", SqlDbType.VarChar, accidentFileExt));
                            }
                            if (FileCount == 0)
                            {
                                // q 18 on disk ends with a redirect to the root, while in Azure
                                // mode it answers in JSON.
                                return LocalRedirect("~/");
                            }
                        }
                        else if (q == 19)
                        {
                            // q 19 on disk matches Azure mode, including the folder path returned
                            // to API callers.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "HiraDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }
                            if (!IsSendByAPI)
                            {
                                this.HttpContext.Session.SetString("FilePath", OrgId);
                            }

                            if (FileCount == 0)
                            {
                                return new JsonResult(IsSendByAPI ? OrgId : 1);
                            }
                        }
                        else if (q == 20)
                        {
                            //Accommodation
                            if (!string.IsNullOrEmpty(eid))
                            {
                                randomstr = eid;
                            }
                            // q 20 on disk keeps the Azure-mode scheme but uses a stamp-only name
                            // followed by the original extension.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AccommodationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 21)
                        {
                            //Sick Leave
                            if (!string.IsNullOrEmpty(eid))
                            {
                                randomstr = eid;
                            }
                            // q 21 on disk reads the client name with GetFileNameWithoutExtension,
                            // so "note.v2.pdf" keeps "note.v2" before the stamp.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "SickLeaveDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = "SickLeaveDoc_" + Path.GetFileNameWithoutExtension(file[i].FileName) + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 22)
                        {
                            //Appointment
                            if (!string.IsNullOrEmpty(eid))
                            {
                                randomstr = eid;
                            }
                            // q 22 on disk follows q 21 with AppointmentDocuments and the
                            // AppointmentDoc_ prefix.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AppointmentDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = "AppointmentDoc_" + Path.GetFileNameWithoutExtension(file[i].FileName) + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 23)
                        {
                            //Communication
                            if (!string.IsNullOrEmpty(eid))
                            {
                                randomstr = eid;
                            }
                            // q 23 on disk follows q 21 with CommunicationDocuments and the
                            // CommunicationDoc_ prefix.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "CommunicationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = "CommunicationDoc_" + Path.GetFileNameWithoutExtension(file[i].FileName) + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 24)
                        {
                            //Media and Library
                            OrgId = !string.IsNullOrEmpty(UploadConfiguration) ? (UploadConfiguration == "Different Drive" ? DocumentPath + "/" : "wwwroot/Content/") : "wwwroot/Content/";
                            // q 24 on disk picks the root from the configuration: DocumentPath for
                            // "Different Drive", otherwise wwwroot/Content/. The folder is then
                            // built one level at a time, as in Azure mode.
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "HealthLibraryFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            var fileExt2 = Path.GetFileName(file[i].FileName);
                            string fileExt3 = Path.GetExtension(fileExt2).Replace(".", "");
                            fileExt2 = fileExt2.Replace("." + fileExt3, "");
                            Filename1 = fileExt2 + "_" + String.Format("{0:MMddyyyyhhmmssffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 25)
                        {
                            //For Provider Appointment after Review
                            if (StatusCode == 200)
                            {
                                // q 25 on disk names the file code_sid_stamp plus the extension,
                                // like Azure mode. It writes under the appointment id and handles
                                // only the first file.
                                Filename1 = code + "_" + sid + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                                // The root is DocumentPath for "Different Drive", otherwise
                                // wwwroot/Content/, and @rConfigId follows that choice as 2 or 1.
                                string basePath = !string.IsNullOrEmpty(UploadConfiguration) ? (UploadConfiguration == "Different Drive" ? DocumentPath + "/" : "wwwroot/Content/") : "wwwroot/Content/";
                                string ImagePath = basePath + cOrgId + "/ProviderAppointmentDocuments/" + _IdVal.ToString();
                                StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                // The earlier file named by eid is removed only when it resolves
                                // inside the organisation's content roots, so paths that resolve
                                // elsewhere are left alone.
                                if (IsWithinContentFolder(eid) && System.IO.File.Exists(eid))
                                {
                                    System.IO.File.Delete(eid);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]", clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, UploadConfiguration == "Different Drive" ? 2 : 1), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, Filename1));
                                return new JsonResult(1);
                            }
                            // This point is reached only when the batch status is bad. The status
                            // goes to session and the answer is 0.
                            this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                            return new JsonResult(0);
                        }
                        else if (q == 26)
                        {
                            // For Appointment Examination Template Integration
                            if (StatusCode == 200)
                            {
                                // q 26 on disk saves the template row first, and row i of its
                                // result supplies the two folder levels under
                                // AppoinmentExaminationTemplate. The first file ends the request.
                                Filename1 = file[i].FileName;
                                string basePath = !string.IsNullOrEmpty(UploadConfiguration) ? (UploadConfiguration == "Different Drive" ? DocumentPath + "/" : "wwwroot/Content/") : "wwwroot/Content/";
                                int StatusId = 594;//Submitted
                                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pAppointmentExaminationTemplateSave]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, UploadConfiguration == "Different Drive" ? 2 : 1), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId), clConnObj.GetSqlParam("@rType", SqlDbType.VarChar, eid.ToString()), clConnObj.GetSqlParam("@rSetUpGroupId", SqlDbType.Int, sid.ToString()));
                                DataTable dt1 = ds.Tables[0];
                                string ImagePath = basePath + cOrgId + "/AppoinmentExaminationTemplate/" + dt1.Rows[i][1].ToString() + "/" + dt1.Rows[i][0].ToString();
                                StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                return new JsonResult(1);
                            }
                            return new JsonResult(0);
                        }
                        else if (q == 27)
                        {
                            // q 27 on disk matches Azure mode and writes under AuditDocuments
                            // without a leading separator.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AuditDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 28)
                        {
                            // q 28 on disk stores each template under its client name in one
                            // folder per organisation, recorded with @rtypeId 1 or 2.
                            Filename1 = file[i].FileName;
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/Examinationtemplates/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]", clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId.ToString()));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/Examinationtemplates/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]", clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId.ToString()));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/Examinationtemplates/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]", clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId.ToString()));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 29)
                        {
                            // q 29 on disk follows the three-way pattern with rtypeId 3, 2 or 1
                            // under BioMedicalWaste/{_IdVal}.
                            Filename1 = "BioMedicalWaste_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/BioMedicalWaste/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]", clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/BioMedicalWaste/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]", clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "2"));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/BioMedicalWaste/" + _IdVal.ToString();
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]", clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "1"));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 30)
                        {
                            // q 30 on disk matches Azure mode, including the path returned to API
                            // callers.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "InitialIncidentReport";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode == 413)
                            {
                                return new JsonResult(413);
                            }
                            if (StatusCode != 200 && StatusCode != 413)
                            {
                                return new JsonResult(0);
                            }
                            if (!IsSendByAPI)
                            {
                                this.HttpContext.Session.SetString("FilePath", OrgId);
                            }

                            if (FileCount == 0)
                            {
                                return new JsonResult(IsSendByAPI ? OrgId : 1);
                            }
                        }
                        else if (q == 31)
                        {
                            // q 31 on disk chooses the root the way q 24 does and keeps the client
                            // name in front of a short stamp.
                            OrgId = !string.IsNullOrEmpty(UploadConfiguration) ? (UploadConfiguration == "Different Drive" ? DocumentPath + "/" : "wwwroot/Content/") : "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "AssetMasterFiles";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            var fileExt2 = Path.GetFileName(file[i].FileName);
                            string fileExt3 = Path.GetExtension(fileExt2).Replace(".", "");
                            fileExt2 = fileExt2.Replace("." + fileExt3, "");
                            Filename1 = fileExt2 + "_" + String.Format("{0:MMddyyyyhhmmssffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 32)
                        {
                            // q 32 on disk keeps the client name and records the import with
                            // configuration type 1 or 2.
                            Filename1 = file[i].FileName;
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ImportExaminationAllSheets/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pImportExaminationAllSheets]", clConnObj.GetSqlParam("@method", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@ConfigurationTypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, cOrgId.ToString()), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/ImportExaminationAllSheets/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pImportExaminationAllSheets]", clConnObj.GetSqlParam("@method", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@ConfigurationTypeId", SqlDbType.Int, "2"), clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, cOrgId.ToString()), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/ImportExaminationAllSheets/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pImportExaminationAllSheets]", clConnObj.GetSqlParam("@method", SqlDbType.Int, _IdVal.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@ConfigurationTypeId", SqlDbType.Int, "1"), clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, cOrgId.ToString()), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
                            }
                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 33)
                        {
                            //Wellness Appointment
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 33 on disk follows q 21 with WellnessAppointmentDocuments and
                                // TempFolder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "WellnessAppointmentDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = "WellnessAppointmentDoc_" + Path.GetFileNameWithoutExtension(file[i].FileName) + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 35)
                        {
                            // q 35 on disk matches Azure mode and keeps the folder as FilePath.
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "WellnessProgramDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("FilePath", OrgId);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 36)
                        {
                            //Wellness Consulation
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 36 on disk keeps its folder under
                                // WellnessConsultationTempFolder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "WellnessConsultationDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("WellnessConsultationTempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else if (q == 37)
                        {
                            //Travel Advisory
                            if (!string.IsNullOrEmpty(eid))
                            {
                                // q 37 on disk keeps its folder under TravelAdvisoryTempFolder.
                                randomstr = eid;
                            }
                            OrgId = "wwwroot/Content/";
                            if (!Directory.Exists(OrgId + cOrgId))
                            {
                                Directory.CreateDirectory(OrgId + cOrgId);
                                OrgId = OrgId + cOrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + cOrgId + "/";
                            }
                            OrgId = OrgId + "TravelAdvisoryDocuments";
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            OrgId = OrgId + randomstr;
                            if (!Directory.Exists(OrgId))
                            {
                                Directory.CreateDirectory(OrgId);
                                OrgId = OrgId + "/";
                            }
                            else
                            {
                                OrgId = OrgId + "/";
                            }
                            Filename1 = Path.GetFileNameWithoutExtension(file[i].FileName) + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(file[i].FileName);
                            if (StatusCode == 200)
                            {
                                StatusCode = await UploadImage(Filename1, file[i], OrgId);
                            }
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }

                            this.HttpContext.Session.SetString("TravelAdvisoryTempFolder", OrgId + "," + randomstr);

                            if (FileCount == 0)
                            {
                                return new JsonResult(1);
                            }
                        }
                        else
                        {
                            // Letter issue on disk: Empdoc_ plus the UTC stamp plus the extension,
                            // stored under {letter}/{code}/.
                            Filename1 = "Empdoc_" + DateTime.UtcNow.ToString("MMddyyyyhhmmssfffffftt", CultureInfo.InvariantCulture) + Path.GetExtension(file[i].FileName);
                            long empid = 0;
                            // The employee lookup runs first for every file, with cOrgId as the
                            // organisation, before any storage or status check.
                            empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                            if (UploadConfiguration == null)
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/LetterIssue/" + letter + "/" + code + "/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                // Failures are written to session and answered with JSON 0, while
                                // the Azure-mode letter branch redirects instead.
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveLetterIssueDatas", clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, _IdVal.ToString()));
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                string ImagePath = DocumentPath + "/" + cOrgId + "/LetterIssue/" + letter + "/" + code + "/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveLetterIssueDatasOutside", clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, _IdVal.ToString()));
                            }
                            else
                            {
                                string ImagePath = "wwwroot/Content/" + cOrgId + "/HealthConnectDocuments/" + letter + "/" + code + "/";
                                if (StatusCode == 200)
                                {
                                    StatusCode = await UploadImage(Filename1, file[i], ImagePath);
                                }
                                if (StatusCode != 200)
                                {
                                    this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                    return new JsonResult(0);
                                }
                                clConnObj.ExecuteNonQuerySQL("prc_saveLetterIssueDatas", clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Filename1), clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, _IdVal.ToString()));
                            }
                            if (FileCount == 0)
                            {
                                return LocalRedirect("~/");
                            }
                        }
                    }
                    else
                    {
                        // q 0 on disk is the history upload. It first makes sure
                        // wwwroot/Content/{org}/HistoryData/{etype}/{sid} exists in every
                        // configuration, then works out Path1, the folder the file is counted in
                        // and written to.
                        string oldFullPath = "";
                        string pathAndFile = "wwwroot/Content/";

                        if (!Directory.Exists(pathAndFile + cOrgId))
                        {
                            Directory.CreateDirectory(pathAndFile + cOrgId);
                            pathAndFile = (pathAndFile + cOrgId);
                        }
                        else
                        {
                            pathAndFile = (pathAndFile + cOrgId);
                        }

                        if (!Directory.Exists(pathAndFile + "/HistoryData"))
                        {
                            Directory.CreateDirectory(pathAndFile + "/HistoryData");

                            pathAndFile = (pathAndFile + "/HistoryData");
                        }
                        else
                        {
                            pathAndFile = (pathAndFile + "/HistoryData");
                        }

                        if (!Directory.Exists(pathAndFile + "/" + etype))
                        {
                            Directory.CreateDirectory(pathAndFile + "/" + etype);
                            pathAndFile = (pathAndFile + "/" + etype);
                        }
                        else
                        {
                            pathAndFile = (pathAndFile + "/" + etype);
                        }

                        if (!Directory.Exists(pathAndFile + "/" + sid))
                        {
                            Directory.CreateDirectory(pathAndFile + "/" + sid);
                            pathAndFile = (pathAndFile + "/" + sid);
                        }
                        else
                        {
                            pathAndFile = (pathAndFile + "/" + sid);
                        }

                        string Path1 = "";
                        // For null or "Local Drive", Path1 points at this tree under wwwroot, and
                        // for "Different Drive" at the same tree under DocumentPath. Any other
                        // value leaves it empty.
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                        {
                            Path1 = "wwwroot/Content/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/";
                        }
                        else if (UploadConfiguration == "Different Drive")
                        {
                            Path1 = DocumentPath + "/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/";
                        }

                        // fileName1 becomes the employee code taken from the file name and is used
                        // again in the lookup below. validA is false, so that lookup runs.
                        string fileName1 = "";
                        bool validA = false;
                        if (code == null || code == "")
                        {
                            // Without a code, the file name supplies it as in Azure mode:
                            // "E1001_xray.jpg" and "E1001.jpg" both give E1001. A local folder
                            // with that name is created under the sid folder.
                            if (file[i].FileName.Contains("_"))
                            {
                                fileName1 = file[i].FileName.Split('_')[0].Trim();
                                if (!Directory.Exists(pathAndFile + "/" + fileName1))
                                {
                                    Directory.CreateDirectory(pathAndFile + "/" + fileName1);
                                }
                            }
                            else
                            {
                                string extension1 = Path.GetExtension(file[i].FileName).Replace(".", "");
                                fileName1 = file[i].FileName.Replace("." + extension1, "").Trim();
                                if (!Directory.Exists(pathAndFile + "/" + fileName1 + "/"))
                                {
                                    Directory.CreateDirectory(pathAndFile + "/" + fileName1);
                                }
                            }

                            // Path1 gains the code folder, for example
                            // wwwroot/Content/12/HistoryData/OPD/5/E1001/.
                            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            {
                                Path1 = "wwwroot/Content/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + fileName1 + "/";
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                Path1 = DocumentPath + "/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + fileName1 + "/";
                            }
                        }
                        else
                        {
                            // With a code, the local folder created is the OPD id folder when
                            // OpdId is positive, and the code folder otherwise.
                            if (OpdId > 0)
                            {
                                if (!Directory.Exists(pathAndFile + "/" + OpdId.ToString()))
                                {
                                    Directory.CreateDirectory(pathAndFile + "/" + OpdId.ToString());
                                }
                                else
                                {
                                    pathAndFile = pathAndFile + "/" + OpdId.ToString();
                                }
                            }
                            else
                            {
                                if (!Directory.Exists(pathAndFile + "/" + code))
                                {
                                    Directory.CreateDirectory(pathAndFile + "/" + code);
                                }
                                else
                                {
                                    pathAndFile = pathAndFile + "/" + code;
                                }
                            }
                            // For OPD uploads, Path1 is the OPD folder and oldFullPath is the code
                            // folder a file may be moved from. Without an OPD id, Path1 is the
                            // code folder.
                            if (OpdId > 0)
                            {
                                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                                {
                                    Path1 = "wwwroot/Content/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + OpdId.ToString() + "/";
                                    oldFullPath = "wwwroot/Content/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + code + "/";
                                }
                                else if (UploadConfiguration == "Different Drive")
                                {
                                    Path1 = DocumentPath + "/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + OpdId.ToString() + "/";
                                    oldFullPath = DocumentPath + "/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + code + "/";
                                }
                            }
                            else if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                            {
                                Path1 = "wwwroot/Content/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + code + "/";
                            }
                            else if (UploadConfiguration == "Different Drive")
                            {
                                Path1 = DocumentPath + "/" + cOrgId + "/HistoryData/" + etype + "/" + sid + "/" + code + "/";
                            }
                        }
                        // fileName is cut down to the client name without its extension, so the
                        // stamp can be inserted before the extension below.
                        string fileName = file[i].FileName;

                        string fileExtension = Path.GetExtension(fileName).Replace(".", "");
                        fileName = fileName.Replace("." + fileExtension, "");
                        // ExtensionTypeFlag is reused here as the count of files already in the
                        // target folder. When allow is set, a non-zero count means nothing is
                        // stored.
                        int ExtensionTypeFlag = 0;

                        //if already file exist then only check the filesCount
                        if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                        {
                            // Local counting places Path1 under env.ContentRootPath.
                            // Directory.GetFiles throws when that folder does not exist, and the
                            // exception ends in the catch.
                            ExtensionTypeFlag = System.IO.Directory.GetFiles(env.ContentRootPath + "/" + Path1).Length;
                            // An OPD upload with letter "1" turns allow off, so the count no
                            // longer blocks it and the file is moved instead of uploaded.
                            if (OpdId > 0 && letter == "1")
                            {
                                //if opd Overwrite
                                allow = false;
                            }
                        }
                        else if (OpdId > 0 && letter == "1")
                        {
                            // On a different drive, the OPD move counts the files in the old code
                            // folder, when that folder exists.
                            allow = false;
                            if (Directory.Exists(oldFullPath))
                            {
                                ExtensionTypeFlag = System.IO.Directory.GetFiles(oldFullPath).Length;
                            }
                        }
                        else if (Directory.Exists(Path1))
                        {
                            ExtensionTypeFlag = System.IO.Directory.GetFiles(Path1).Length;
                        }
                        else
                        {
                            ExtensionTypeFlag = 0;
                        }

                        // A file is stored when allow is off, or when allow is on and the folder
                        // was empty. With allow on and two files already present, the count is 2:
                        // nothing is stored, and the answer is still 1.
                        if ((allow == true && ExtensionTypeFlag == 0) || allow == false)
                        {
                            // An OPD move keeps the original name. Every other upload gets the
                            // stamp, so "E1001_xray" becomes "E1001_xray_" plus the stamp plus
                            // ".jpg".
                            if (OpdId > 0 && letter == "1")
                            {
                                fileName = fileName + "." + fileExtension.ToString();
                            }
                            else
                            {
                                fileName = fileName + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExtension.ToString();
                            }

                            if (StatusCode == 200)
                            {
                                // The move happens only if the file exists in the old code folder
                                // under ContentRootPath. Path.GetDirectoryName drops Path1's
                                // trailing separator, so the target is the OPD folder plus the
                                // name, and the posted content is not written.
                                if (OpdId > 0 && letter == "1")
                                {
                                    if (System.IO.File.Exists(env.ContentRootPath + "/" + oldFullPath + "/" + fileName))
                                    {
                                        string str2 = Path.GetDirectoryName(Path1);
                                        str2 = env.ContentRootPath + "/" + str2 + "/" + fileName;
                                        string str3 = env.ContentRootPath + "/" + oldFullPath + "/" + fileName;
                                        System.IO.File.Move(str3, str2);
                                    }
                                }
                                else
                                {
                                    // All other cases write the posted file to Path1 and take
                                    // UploadImage's status.
                                    StatusCode = await UploadImage(fileName, file[i], Path1);
                                }
                            }
                        }
                        // oldfullName is the final file path, relative to the working directory.
                        // It must exist before a row is saved.
                        string oldfullName = Path.Combine(Path1, fileName);

                        // empid is looked up even when nothing was stored. OPD uses the OPD-code
                        // procedure with the participant source type and store location, and other
                        // types use the plain code procedure.
                        long empid = 0;
                        if (etype == "OPD")
                        {
                            if (code == "" || code == null)
                            {
                                //getemployeeid from code
                                if (validA == false)
                                {
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromOpdCode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, fileName1), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                                }
                            }
                            else
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromOpdCode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId), clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, StoreLocationId), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                            }

                        }
                        else
                        {
                            if (code == "" || code == null)
                            {
                                //getemployeeid from code
                                if (validA == false)
                                {
                                    empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, fileName1), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                                }
                            }
                            else
                            {
                                empid = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure, clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code), clConnObj.GetSqlParam("@orgId", SqlDbType.Int, cOrgId)));
                            }
                        }
                        // Each configuration tests the status first and then saves a row only if
                        // the file exists. The two allow cases pass identical parameters, and
                        // "Different Drive" uses the OutSide procedure, which also takes the
                        // extension.
                        if (UploadConfiguration == null)
                        {
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (System.IO.File.Exists(oldfullName))
                            {
                                if (allow == true && ExtensionTypeFlag == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName));
                                }
                                else if (allow == false)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName));
                                }
                            }
                        }
                        else if (UploadConfiguration == "Different Drive")
                        {
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (System.IO.File.Exists(oldfullName))
                            {
                                if (allow == true && ExtensionTypeFlag == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatasOutSide", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@ext", SqlDbType.VarChar, fileExtension));
                                }
                                else if (allow == false)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatasOutSide", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@ext", SqlDbType.VarChar, fileExtension));
                                }
                            }
                        }
                        else
                        {
                            if (StatusCode != 200)
                            {
                                this.HttpContext.Session.SetInt32("StatusCode", StatusCode);
                                return new JsonResult(0);
                            }
                            if (System.IO.File.Exists(oldfullName))
                            {
                                if (allow == true && ExtensionTypeFlag == 0)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName));
                                }
                                else if (allow == false)
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas", clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, eid), clConnObj.GetSqlParam("@setupid", SqlDbType.Int, sid), clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, empid.ToString()), clConnObj.GetSqlParam("@opdid", SqlDbType.BigInt, OpdId.ToString()), clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()), clConnObj.GetSqlParam("@name", SqlDbType.VarChar, fileName));
                                }
                            }
                        }
                        // With allow on, the request answers 1 after the first file. With allow
                        // off, it answers only after the last.
                        if (allow == true)
                        {
                            return new JsonResult(1);
                        }
                        else if (allow == false && FileCount == 0)
                        {
                            return new JsonResult(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message through Serilog, and the caller is sent
                // to MyDashboard whatever q was, so a JSON caller receives a redirect instead of a
                // number.
                Serilog.Log.Error(ex, ex.Message);
                return LocalRedirect("~/main/baseframework/MyDashboard");
            }


            // Reached when the loop ends without a branch returning, for example when no files
            // were posted at all.
            return LocalRedirect("~/main/baseframework/MyDashboard");
        }

        /// <summary>
        /// Tests whether a path resolves inside this organisation's folder under wwwroot/Content or
        /// under DocumentPath. Path.GetFullPath resolves relative paths against the working
        /// directory and collapses ".." segments, so "wwwroot/Content/12/../13/a.pdf" ends up in
        /// folder 13 and fails for organisation 12. The comparison ignores case.
        /// </summary>
        private bool IsWithinContentFolder(string path)
        {
            // Null and empty paths are rejected here, before GetFullPath, which throws on them.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string fullPath = Path.GetFullPath(path);
            // DocumentPath becomes a second root only when it is set. Without it, only the wwwroot
            // folder is accepted.
            var roots = new List<string> { Path.Combine("wwwroot", "Content", cOrgId.ToString()) };
            if (!string.IsNullOrEmpty(DocumentPath))
            {
                roots.Add(Path.Combine(DocumentPath, cOrgId.ToString()));
            }
            foreach (var root in roots)
            {
                // Each root is trimmed and then given exactly one separator. A root of
                // ".../Content/12/" therefore does not match ".../Content/123/a.pdf", and the root
                // folder itself does not match either.
                string fullRoot = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
