/*
 * Implements the diagnosis tracker page's JSON post handlers: employee searches, temporary
 * attachment folders, and saving or mailing diagnosis parameters. Every body is parsed from raw
 * JSON with JObject, and every file path is built from the session's OrgId under the web content
 * folder. The per-organisation DiagnosisTemp folder is the shared state.
 * OnPostBindExaminationPopup creates a GUID-named folder there and returns its name,
 * OnPostRemoveUplodedFile deletes single files from such a folder, and SimpleFileCopy copies a
 * folder's files into DiagnosisParameterTips and then deletes it. The search handlers pass a
 * type/value pair plus session identity to a data layer and echo the request's paging fields back.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JsonSerializer = System.Text.Json.JsonSerializer;
using System;
namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Deletes one file from a temp upload folder. It reports Ok whether the file was deleted,
        /// was absent, or the names were rejected, so the client cannot tell these cases apart;
        /// only an exception yields Fatal.
        /// </summary>
        public IActionResult OnPostRemoveUplodedFile([FromBody] object _object)
        {
            try
            {
                // FolderName and FileName must both be present; a missing key makes the .Value
                // access throw, which the catch turns into Fatal.
                dynamic _objectReq = JObject.Parse(_object.ToString());

                string folderName = Convert.ToString(_objectReq.FolderName.Value);
                string fileName = Convert.ToString(_objectReq.FileName.Value);

                // Both names must be a single path segment, so a request cannot reach outside the
                // organisation's DiagnosisTemp folder. For example, "../x" fails the check and
                // nothing is deleted.
                if (!IsPlainName(folderName) || !IsPlainName(fileName))
                {
                    return new JsonResult(new { res = ResponseSummary.Ok });
                }

                // This is the same folder layout that OnPostBindExaminationPopup creates, so a
                // FolderName returned by that handler lands here.
                string filePath = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId
                    + "\\DiagnosisTemp\\" + folderName;

                // Delete runs only when both the folder and the file exist, so removing an
                // already-removed file is a quiet no-op.
                if (Directory.Exists(filePath) && System.IO.File.Exists(filePath + "//" + fileName))
                {
                    System.IO.File.Delete(filePath + "//" + fileName);
                }
                return new JsonResult(new { res = ResponseSummary.Ok });
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                return new JsonResult(new { res = ResponseSummary.Fatal });
            }
        }

        /// <summary>
        /// Accepts a name only if it is a bare file or folder name. Path.GetFileName strips
        /// everything up to the last directory separator, so "sub/a.pdf" becomes "a.pdf" and fails
        /// the equality. "." and ".." pass that test unchanged, so they are rejected explicitly, as
        /// are null and empty.
        /// </summary>
        private static bool IsPlainName(string name)
        {
            return !string.IsNullOrEmpty(name) && name == Path.GetFileName(name) && name != "." && name != "..";
        }

        /// <summary>
        /// Copies every file in a DiagnosisTemp folder into the DiagnosisParameterTips folder for
        /// the given CircularId, then deletes the temp folder with its contents. Same-named files
        /// already in the target are overwritten. Directory.GetFiles throws if the source folder is
        /// missing, and this method has no catch, so the caller sees the exception.
        /// </summary>
        public void SimpleFileCopy(string FolderName, Int64 CircularId)
        {
            // Both paths start from ContentRootPath plus wwwroot, while the other handlers here
            // start from WebRootPath.
            string sourceDirectory = environment.ContentRootPath + "\\wwwroot\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString()
                   + "\\DiagnosisTemp\\" + FolderName;
            string targetDirectory = environment.ContentRootPath + "\\wwwroot\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString()
                + "\\DiagnosisParameterTips\\" + CircularId.ToString();


            // The target is created first so that each File.Copy below has a directory to write
            // into.
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }
            //
            //Reading all files
            //
            var sourceFiles = Directory.GetFiles(sourceDirectory);
            //Copy all files one by one 
            foreach (var file in sourceFiles)
            {
                // Construct destination file path
                string destFile = Path.Combine(targetDirectory, Path.GetFileName(file));

                // Copy the file to the target directory
                System.IO.File.Copy(file, destFile, overwrite: true);
            }
            //Delete Temp Dir After 
            if (Directory.Exists(sourceDirectory))
            {
                // The recursive delete runs only after all copies have succeeded; if a copy
                // throws, the temp folder is left in place.
                Directory.Delete(sourceDirectory, true);
            }

        }

        /// <summary>
        /// Runs the employee search through PatientSARADbConfig and shapes the response for a paged
        /// grid. There is no try/catch, so a missing Type, Value or Draw key, or a non-numeric
        /// Draw, raises an exception out of the handler instead of returning a status.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployeeWithValues([FromBody] object str)
        {
            var reqObj = JObject.Parse(str.ToString());
            PatientSARADbConfig saraObj = new PatientSARADbConfig();
            // The search is scoped by the session's OrgId, the page's _orgId field and the
            // logged-in SARAId.
            ExecuteReaderResponse res = await saraObj.SearchDiagnosisTrackerEmployee(reqObj["Type"].ToString(), reqObj["Value"].ToString(), SessionHelper.SecuritySession.UserProfile.OrgId,
                Convert.ToInt64(_orgId), SessionHelper.SecuritySession.UserProfile.LogInDetails.SARAId);


            // GetSearchEmplResult turns the reader response into an indexable result, from which
            // RecordData, RecordsTotal and RecordsFiltered are read below.
            var result = GetSearchEmplResult(res);

            // Draw, Order and Columns are copied unchanged from the request, while Start and
            // Length come from the data layer's response.
            return new JsonResult(
                new {
                Draw = Convert.ToInt32(reqObj["Draw"].ToString()), 
                Status = res.Res,
                Start = res.Start,
                Length = res.Length,
                Order = reqObj["Order"],
                Columns = reqObj["Columns"],
                RecordData = result["RecordData"],
                RecordsTotal = result["RecordsTotal"],
                RecordsFiltered = result["RecordsFiltered"],
            }
            );


        }

        /// <summary>
        /// Prepares the examination popup. Each call makes a fresh GUID-named temp folder and
        /// returns its name for later uploads. When PhraseId is nonzero, it also fills that folder
        /// with the phrase's stored files and returns their details; otherwise it returns the
        /// user's predefined phrases.
        /// </summary>
        public async Task<IActionResult> OnPostBindExaminationPopup([FromBody] object _object)
        {



            try
            {
                PatientImagingResultDbConfig dbobj = new PatientImagingResultDbConfig();
                var _objectReq = JObject.Parse(_object.ToString());

                // A new GUID per call means the folder is unique to this popup session. The
                // Directory.Exists checks below are therefore normally false, and the folder is
                // created.
                String FolderName = Guid.NewGuid().ToString();
                //Find Directory 
                String dirPath = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId
                     + "\\DiagnosisTemp\\" + FolderName;

                // This stays null in the fresh case and holds the phrase's file details in the
                // edit case; it is returned instead of DS when PhraseId is nonzero.
                DataSet ds = null;

                //Check Phrase Id Is Available if phrase id is zero than its fresh file if not Than its edit section
                if (Convert.ToInt64(_objectReq["PhraseId"]) == 0)
                {
                    //Fresh Case 
                    //Create the folder if it does not exist
                    if (!Directory.Exists(dirPath))
                    {
                        // A missing PhraseId key reaches Convert.ToInt64 as null, which yields 0,
                        // so the request is treated as a fresh popup.
                        Directory.CreateDirectory(dirPath);
                    }
                }
                //Edit Case 
                else
                {
                    // Check And Copy  And Create File if the Given path is not existd in the path 

                    //If Folder Not exsists 
                    if (!Directory.Exists(dirPath))
                    {
                        // The folder must exist before the files are downloaded or copied into it.
                        Directory.CreateDirectory(dirPath);
                    }


                    //Sql File Download 
                    ds = await dbobj.GetFileDetails((long)_objectReq["PhraseId"]);

                    // Table 2 lists the files. Row 0 of table 0 supplies the BlobPath prefix
                    // shared by all of them; for example, BlobPath "x/" with FileName "a.pdf"
                    // gives the source "x/a.pdf".
                    if (ds.Tables[2].Rows.Count > 0)
                    {
                        // When the session carries AWS settings, the files come from S3 through a
                        // presigned URL; otherwise they are copied from the local AttachmentFile
                        // folder.
                        if (SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings != null)
                        {

                            AWSS3Class _AWSS3Class = new AWSS3Class();

                            // One task is started per file row, and Task.WhenAll waits for all of
                            // them before the response is built.
                            var tasks = ds.Tables[2].AsEnumerable().Select(async dr =>
                            {

                                // A null presigned URL becomes an empty string before it is passed
                                // to DownloadOrwriteFile.
                                string key = _AWSS3Class.generatePresignedUrl(SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings, ds.Tables[0].Rows[0]["BlobPath"].ToString() + dr["FileName"].ToString()) ?? "";
                                _AWSS3Class.DownloadOrwriteFile(environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId
                                        + "\\DiagnosisTemp\\" + FolderName + "\\" + dr["FileName"].ToString(), key, SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings);

                            });

                            // Wait for all tasks to finish
                            await Task.WhenAll(tasks);
                        }
                        else
                        {
                            //Attachment file Download
                            foreach (DataRow dr in ds.Tables[2].Rows)
                            {
                                // Each file keeps its FileName inside the temp folder and
                                // overwrites any file of the same name.
                                System.IO.File.Copy(Path.Combine(environment.WebRootPath + "\\Content\\" + @"AttachmentFile" + "\\"
                                    + ds.Tables[0].Rows[0]["BlobPath"].ToString() + dr["FileName"].ToString()), Path.Combine(environment.WebRootPath + "\\Content\\"
                                          + SessionHelper.SecuritySession.UserProfile.OrgId
                                        + "\\DiagnosisTemp\\" + FolderName + "\\" + dr["FileName"].ToString()), overwrite: true);
                            }
                        }
                    }


                }



                //Get Phrase Data From SP 
                DataSet DS = await dbobj.BindDiagnosisPredefinedPhrase(SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.OrgId);

                // Phrase data is fetched in both cases, and a null result yields Fatal even in the
                // edit case, where ds is what gets returned.
                if (DS != null)
                {
                    // PhraseId is read again here because the fresh and edit branches above did
                    // not record which one ran.
                    if (Convert.ToInt64(_objectReq["PhraseId"]) != 0)
                    {
                        //If Phrase Id Is not zero than it is Edit Section
                        return new JsonResult(new { res = ResponseSummary.Ok, obj = ds, FolderName = FolderName });
                    }
                    else
                    {
                        //if it is Fresh Case
                        return new JsonResult(new { res = ResponseSummary.Ok, obj = DS, FolderName = FolderName });
                    }


                }
                else
                {
                    // Any exception, including a missing table or column in the file details, is
                    // logged and reported as Fatal.
                    return new JsonResult(new { res = ResponseSummary.Fatal });
                }

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                return new JsonResult(new { res = ResponseSummary.Fatal });
            }
        }



        /// <summary>
        /// Handles the mail and save actions for diagnosis parameters. It can first fetch the
        /// referenced attachment from S3 into a local folder, then branches on CirStatus: one value
        /// saves the parameters, another records a general communication with mail parameters. Any
        /// other CirStatus skips both branches and returns Ok.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployeeWithValuesWIthMail([FromBody] object str)
        {
            try
            {
                var reqObj = JObject.Parse(str.ToString());
                // This is set only in the save branch, where its Res decides between continuing
                // and ProcFatal.
                ExecuteReaderResponse res1 = null;


                //-------------------------------------------------FileUpload-----------------------------------------------
                if (SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings != null) 
                {
                    AWSS3Class _AWSS3Class = new AWSS3Class();
                    string key = reqObj["BlobName"].ToString() + reqObj["BlobFileName"].ToString();

                    // For "RequestService", the download happens only if a presigned URL can be
                    // generated for BlobPath+BlobFileName. In that case the actual key is a
                    // presigned URL under the AttachmentFile prefix, and the file is written to
                    // the organisation's Requests folder.
                    if (reqObj["FileSource"].ToString().Trim() == "RequestService")
                    {

                        string newKey = _AWSS3Class.generatePresignedUrl(SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings, reqObj["BlobPath"].ToString() + reqObj["BlobFileName"].ToString());

                        if (!string.IsNullOrEmpty(newKey))
                        {
                            key = _AWSS3Class.generatePresignedUrl(SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings, "AttachmentFile//" + reqObj["BlobPath"].ToString() + reqObj["BlobFileName"].ToString());

                            // The presign result is not checked here, unlike newKey above.
                            string tempBasePath = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId + "\\Requests";

                            string tempFilePath = tempBasePath + "\\" + reqObj["BlobFileName"].ToString();
                            // BlobFileName comes from the client, so the built path is checked
                            // with IsWithinFolder against its base folder, and a failure returns
                            // Fatal before anything is written.
                            if (!IsWithinFolder(tempBasePath, tempFilePath))
                            {
                                return new JsonResult(new { res = ResponseSummary.Fatal });
                            }

                            string tempObj = _AWSS3Class.DownloadOrwriteFile(tempFilePath, key, SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings);

                            // The session's shared AWS settings object is changed, so later
                            // requests in this session read FileManager as "DB".
                            SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings.FileManager = "DB";

                        }
                    }
                    else
                    {
                        // In this branch the raw BlobName+BlobFileName key is downloaded into
                        // DiagnosisTemp, under the client-supplied BlobPath and BlobFileName. The
                        // result is held by the same folder check.
                        string tempDirPath = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId + "\\DiagnosisTemp";
                        string tempFilePath = tempDirPath + "\\" + reqObj["BlobPath"].ToString() + reqObj["BlobFileName"].ToString();
                        if (!IsWithinFolder(tempDirPath, tempFilePath))
                        {
                            return new JsonResult(new { res = ResponseSummary.Fatal });
                        }

                        string tempObj = _AWSS3Class.DownloadOrwriteFile(tempFilePath, key, SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings);

                        SessionHelper.SecuritySession.UserProfile.LogInDetails.AWSSettings.FileManager = "DB";

                    }

                }

                //-------------------------------------------------FileUpload-----------------------------------------------

                ////Email With Save Seeting 
                GeneralCommunicationTracking objGeneralCommunicationTracking = new GeneralCommunicationTracking();
                // CirStatus is compared with the registredClientId member.
                if (reqObj["CirStatus"].ToString() == registredClientId) // Check if save button is clicked
                {

                    //check Diagnosis Parameter and Mapping Diagnosis parameter 

                    //Diagnosis Parameter

                    // Mail password 
                    string Pass = @"<MAIL_PASSWORD>";

                    //Json Convert 
                    var Obj = new
                    {
                        DiagnosisParameter = reqObj["DiagnosisParameter"],
                        MappingDiagnosisParameter = reqObj["MappingDiagnosisParameter"],
                        SARAId = ((Int64)SessionHelper.SecuritySession.UserProfile.UserId),
                        PatientId = reqObj["PatientId"],
                        CreatedBy = SessionHelper.SecuritySession.UserProfile.UserId,
                        Remarks = reqObj["Remarks"],
                        // Mail password 
                        Pass = Pass
                    };

                    // The parameters and mappings are sent as one JSON string. Each of them stays
                    // a raw JToken, so the client's JSON structure passes through unchanged.
                    string serializedObj = JsonConvert.SerializeObject(Obj);
                    CommunicationDbConfig ComdbObj = new CommunicationDbConfig();
                    res1 = await ComdbObj.SaveDiagnosisParameter(serializedObj);

                    // If the save fails the handler stops with ProcFatal. If it succeeds with
                    // neither email flag set to "1", it returns Ok straight away.
                    if (res1.Res == ResponseSummary.Ok)
                    {
                        // The flags are compared as strings, so a JSON true or 1 both match only
                        // when their string form is "1". A missing flag key throws, and the catch
                        // turns that into Fatal.
                        if (reqObj["SendEmailToEmployee"].ToString() == "1" || reqObj["SendEmailToClinician"].ToString() == "1")
                        {
                            DataTable to = reqObj["to"].ToObject<DataTable>(); //to
                            DataTable copy = reqObj["copy"].ToObject<DataTable>(); //copy
                            DataTable blindcopy = reqObj["blindcopy"].ToObject<DataTable>(); //blindCopy

                            objGeneralCommunicationTracking.to = to;
                            objGeneralCommunicationTracking.copy = copy;
                            objGeneralCommunicationTracking.blindcopy = blindcopy;
                            // The fallback applies only when the key is absent. A key present with
                            // JSON null yields a null JValue, not C# null, so the fallback is
                            // skipped.
                            var subject = reqObj["Subject"] ?? "Test Subject";
                            objGeneralCommunicationTracking.subject = subject;
                            var body = reqObj["HTMLValues"] ?? "Test Body";
                            objGeneralCommunicationTracking.body = body;
                            objGeneralCommunicationTracking.fileName = reqObj["BlobFileName"] ?? "";
                            objGeneralCommunicationTracking.isBodyHtml = 1;
                            objGeneralCommunicationTracking.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                            objGeneralCommunicationTracking.categoryType = categoryTypeId;
                            objGeneralCommunicationTracking.CircularId = reqObj["CircularId"].ToObject<long>();
                            objGeneralCommunicationTracking.ParameterCode = pdoCode;
                            // DocumentDetails must be a JSON array of numbers from 0 to 255. For
                            // example, "[37,80]" becomes two bytes; a number above 255 makes
                            // deserialization throw.
                            objGeneralCommunicationTracking.filecontent = JsonSerializer.Deserialize<List<byte>>(reqObj["DocumentDetails"].ToString());
                            objGeneralCommunicationTracking.AttachmentName = "";
                        }
                        else
                        {
                            return new JsonResult(new { res = ResponseSummary.Ok });
                        }
                    }
                    else
                    {

                        // ProcFatal tells the client that the stored procedure call failed, which
                        // is distinct from the Fatal returned on an exception.
                        return new JsonResult(new { res = ResponseSummary.ProcFatal });
                    }

                }
                else if (reqObj["CirStatus"].ToString() == "414ccc8b-e9bd-44c2-80cd-20399cd8e42f") // Check if Send button is clicked
                {
                    if (reqObj["SendEmailToEmployee"].ToString() == "1" || reqObj["SendEmailToClinician"].ToString() == "1")
                    {
                        DataTable to = reqObj["to"].ToObject<DataTable>(); //to
                        DataTable copy = reqObj["copy"].ToObject<DataTable>(); //copy
                        DataTable blindcopy = reqObj["blindcopy"].ToObject<DataTable>(); //blindCopy

                        objGeneralCommunicationTracking.to = to;
                        objGeneralCommunicationTracking.copy = copy;
                        objGeneralCommunicationTracking.blindcopy = blindcopy;
                        var subject = reqObj["Subject"] ?? "Test Subject";
                        objGeneralCommunicationTracking.subject = subject;
                        var body = reqObj["HTMLValues"] ?? "Test Body";
                        objGeneralCommunicationTracking.body = body;
                        objGeneralCommunicationTracking.fileName = reqObj["BlobFileName"] ?? "";
                        objGeneralCommunicationTracking.isBodyHtml = 1;
                        objGeneralCommunicationTracking.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                        objGeneralCommunicationTracking.categoryType = categoryTypeId;
                        objGeneralCommunicationTracking.CircularId = reqObj["CircularId"].ToObject<long>();
                        objGeneralCommunicationTracking.ParameterCode = pdoCode;
                        objGeneralCommunicationTracking.filecontent = JsonSerializer.Deserialize<List<byte>>(reqObj["DocumentDetails"].ToString());
                        objGeneralCommunicationTracking.AttachmentName = "";

                        // This branch is entered when CirStatus equals the fixed literal above. It
                        // runs only if an email flag is "1"; otherwise it returns Ok.
                        string SourceModule = "LordeFen_Com";
                        // Mail password 
                        string Pass = @"<ENCRYPTED_MAIL_PASSWORD>";

                        // These tables are later serialized one by one into the tracking record.
                        Dictionary<string, DataTable> dtbl = new Dictionary<string, DataTable>
                       {
                           { "to", to },
                           { "copy", copy },
                           { "blindcopy", blindcopy }
                       };


                        // The parameter values are strings. A missing BlobFileName, Username or
                        // AttachmentSizeAddedToMailSize key throws on ToString, and the catch
                        // returns Fatal.
                        Dictionary<string, string> parameters = new Dictionary<string, string>
                       {
                           { "FeedingMode", "ASP.NET Core Web API" },
                           { "FromEmailAddress", SessionHelper.SecuritySession.UserProfile.LogInDetails.EMail },
                           { "SourceModule", SourceModule },
                           { "Subject", subject.ToString() } ,

                           { "Body", body.ToString() },
                           { "IsBodyHtml", "1" },
                           { "FilePath", reqObj["BlobFileName"].ToString() ?? "" },
                           { "AttachmentContent", "" },
                           { "AttachmentName","" },

                           { "Email", SessionHelper.SecuritySession.UserProfile.LogInDetails.EMail },
                           { "Pass", Pass },
                           { "Username", reqObj["Username"].ToString() ?? "" },
                           { "AttachmentSizeAddedToMailSize", reqObj["AttachmentSizeAddedToMailSize"].ToString() ?? "" }
                       };


                        // The mail parameters are turned into a DataTable and stored in dtbl under
                        // "mailParameters".
                        dtbl.Add("mailParameters", CommonDataProvider.CreateDataTableMailParameters(parameters));

                        // The recipient tables and the document bytes are stored as JSON strings,
                        // while subject, body, fileName and CircularId are passed as the original
                        // JTokens.
                        var data = new SaveGeneralCommunicationTracking
                        {
                            to = JsonConvert.SerializeObject(dtbl["to"]), // Serialize to JSON string
                            copy = JsonConvert.SerializeObject(dtbl["copy"]), // Serialize to JSON string
                            blindcopy = JsonConvert.SerializeObject(dtbl["blindcopy"]), // Serialize to JSON string
                            subject = subject,
                            body = body,
                            fileName = reqObj["BlobFileName"] ?? "",
                            isBodyHtml = 1,
                            UserId = SessionHelper.SecuritySession.UserProfile.UserId,
                            CategoryType = categoryTypeId,
                            CircularId = reqObj["CircularId"],
                            ParameterCode = pdoCode,
                            filecontent = JsonConvert.SerializeObject(reqObj["DocumentDetails"]), // Serialize to JSON string
                        };

                        GeneralCommunicationTracking GeneralCommunicationTracking = new GeneralCommunicationTracking();
                        // The handler still ends with Ok after this call, whatever the save's
                        // result.
                        ExecuteReaderResponse res = await GeneralCommunicationTracking.SaveGeneralCommunicationTracking(data);
                    }
                    else
                    {
                        return new JsonResult(new { res = ResponseSummary.Ok });
                    }
                }

                // This is reached after a successful save with an email flag, after the send
                // branch, or when CirStatus matches neither value.
                return new JsonResult(new { res = ResponseSummary.Ok });
            }
            catch (Exception exc)
            {

                Log.Error(exc, exc.Message);
                return new JsonResult(new { res = ResponseSummary.Fatal });
            }
        }

        /// <summary>
        /// Searches through DiagnosisSearchDbConfig, scoped by the session's OrgId, UserId and
        /// SARAId, and then downloads each record's attachment into DiagnosisTemp before returning
        /// the rows. There is no try/catch, so a failed download or a missing field raises an
        /// exception out of the handler.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployeeWithMail([FromBody] object str)
        {
            var reqObj = JObject.Parse(str.ToString());
            DiagnosisSearchDbConfig dbobj = new DiagnosisSearchDbConfig();
            ExecuteReaderResponse res = await dbobj.SearchDiagnosisTrackerEmployee(reqObj["Type"].ToString(), reqObj["Value"].ToString(), SessionHelper.SecuritySession.UserProfile.OrgId,
                (Int64)SessionHelper.SecuritySession.UserProfile.UserId,
                 SessionHelper.SecuritySession.UserProfile.LogInDetails.SARAId);

            DataTable data;

            // The Records output is converted to a DataTable only to walk the rows; the response
            // sends the original JSON records.
            data = res.Outs["Records"].ToObject<DataTable>();

            // The blob settings are loaded before the loop so that DownloadBlobFile can use them.
            HelperMethod.GetAzureBlobData("Additional Files Upload", false, SessionHelper.SecuritySession.UserProfile.OrgId);


            foreach (DataRow dr in data.Rows)
            {
                // Rows with a blank BLOBPATH have no attachment and are skipped.
                if (dr["BLOBPATH"].ToString().Trim() != "")
                {
                    string BlobPath = dr["BLOBPATH"].ToString();
                    string FileName = dr["FILENAME"].ToString();

                    // Download the blob file into the temp folder
                    HelperMethod.DownloadBlobFile(BlobPath + FileName, FileName, environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId + "\\DiagnosisTemp\\");

                }
            }

            // Unlike the other search, no RecordsTotal or RecordsFiltered are returned, only the
            // raw records and the echoed paging fields.
            return new JsonResult(new
            {
                Draw = Convert.ToInt32(reqObj["Draw"].ToString()),
                Status = res.Res,
                Start = res.Start,
                Length = res.Length,
                Order = reqObj["Order"],
                Columns = reqObj["Columns"],
                RecordData = res.Outs["Records"],
            }
            );
        }

        /// <summary>
        /// Uses the same search and scoping as OnPostSearchDiagnosisTrackerEmployeeWithValues, but
        /// returns the raw Records output instead of the processed result. Start and Length are
        /// converted to int, so a value outside the Int32 range throws, and there is no catch.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployeeWithValuesExport([FromBody] object str)
        {
            var reqObj = JObject.Parse(str.ToString());
            PatientSARADbConfig saraObj = new PatientSARADbConfig();
            ExecuteReaderResponse res = await saraObj.SearchDiagnosisTrackerEmployee(reqObj["Type"].ToString(), reqObj["Value"].ToString(), SessionHelper.SecuritySession.UserProfile.OrgId,
                Convert.ToInt64(_orgId), SessionHelper.SecuritySession.UserProfile.LogInDetails.SARAId);


            //return the result as a JSON object so it can be read by the calling function/AJAX call
            return new JsonResult(new
            {
                Draw = Convert.ToInt32(reqObj["Draw"].ToString()),
                Status = res.Res,
                Start = Convert.ToInt32(res.Start),
                Length = Convert.ToInt32(res.Length),
                Order = reqObj["Order"],
                Columns = reqObj["Columns"],
                RecordData = res.Outs["Records"],
            }
            );
        }

    }
}
