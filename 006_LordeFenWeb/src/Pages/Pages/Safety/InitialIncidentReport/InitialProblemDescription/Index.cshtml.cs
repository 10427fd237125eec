/*
 * Shows, saves and manages attachments for the single problem description of the incident held in
 * the incident-log session. The constructor reads the storage connection and upload configuration
 * and looks up create, edit and delete permissions for discipline D2. OnGet then loads the
 * incident number and the first problem-description row, fills the form, and narrows those
 * permissions according to whether a record exists. OnPostSaveDetails inserts when HiddenId is 0
 * and updates otherwise, then redirects to Index with the encoded incident id. The JSON handlers
 * return the org id and the upload configuration, fetch a document or its blob path, delete a file
 * from local disk, another drive or Azure, and list descriptions by id.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Azure.Storage.Blob;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using MHA = LordeFen.Core;
using Initial = LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using static LordeFen.SessionHelper.InitialIncidentLogSession;
using String = System.String;
using CommonConstants = LordeFen.Core.Common.Common;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using Common = LordeFen.Core.Common;
using Path = System.IO.Path;
using Convert = System.Convert;
using Exception = System.Exception;
using clsFile = System.IO.File;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.InitialProblemDescription
{
    using InitialProblemDescription = LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription;

    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Azure storage connection string read from appSettings:StorageConnection; OnGetAzureFile
        /// parses it to reach the blob container.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Upload target name: "Local Drive", "Different Drive" and "Azure" choose the storage
        /// branch in the file handlers, and null is treated as local drive.
        /// </summary>
        public readonly string UploadConfiguration;
        private readonly IWebHostEnvironment Environment;
        private readonly IOptions<MHA.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        #region "Properties"

        [BindProperty]
        public InitialProblemDescription InitialProblemDescription { get; set; }

        #region "CommonProperties"
        [BindProperty]
        public string ScreenName { set; get; }
        [BindProperty]
        public bool AllowCreate { get; set; }
 

        [BindProperty]
        public string Name { set; get; }
        [BindProperty]
        public int Id { set; get; }      
        [BindProperty]
        public bool AllowDelete { set; get; }

        [BindProperty]
        public bool AllowEdit { set; get; }
        [BindProperty]
        public string HideNShow { set; get; }
        #endregion
        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public string ProblemCause { set; get; }
        [BindProperty]
        public string IncidentLocation { set; get; }
        [BindProperty]
        public string Who { set; get; }
        [BindProperty]
        public string ProblemDescription { set; get; }
        /// <summary>
        /// Set to "Saved" or "Updated" after a successful save.
        /// </summary>
        [BindProperty]
        public string CheckForSaved { set; get; }
        /// <summary>
        /// Id of the existing record, or 0 when there is none; OnPostSaveDetails uses it to choose
        /// between insert and update and to decide which permission applies.
        /// </summary>
        [BindProperty]
        public long HiddenId { set; get; }
        [BindProperty]
        public string Where { set; get; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string IncidentNo { set; get; }
        [BindProperty]
        public string IncidentTime { set; get; }
        [BindProperty]
        public long ProblemDescriptionId { get; set; }
        [BindProperty]
        public long ProblemDescriptionMainId { get; set; }
        public List<InitialProblemDescription> ProblemDescriptionList { get; set; }
        public List<InitialProblemDescription> _ProblemDescriptionList { get; set; }
        #endregion

        #region DataBaseConnectiom
        /// <summary>
        /// Exceptions are logged rather than rethrown, so the page model is still built;
        /// GetPermissionAsync runs last because it needs strConnectionString.
        /// </summary>
        public IndexModel(IOptions<MHA.ConnectionStrings> _strConnectionString, IWebHostEnvironment _environment,IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Environment = _environment;
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                StorageConnection = (configuration["appSettings:StorageConnection"]);
                // If the helper returns null, ToString throws, and the catch skips the screen name
                // and permission assignments that follow.
                UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
             
                ScreenName = "Problem Description";
                GetPermissionAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public Initial.InitialIncidentLogDB InitialIncidentLog
        {
            get { return new Initial.InitialIncidentLogDB(strConnectionString); }
        }
        /// <summary>
        /// Runs three synchronous lookups, each through a newly built InitialIncidentLogDB, against
        /// the session's access type for discipline D2.
        /// </summary>
        private void GetPermissionAsync()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Create, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Update, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Delete, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
        }
      
        public InitialProblemDescriptionDB initialproblemDescriptiondb
        {
            get { return new InitialProblemDescriptionDB(strConnectionString); }
        }
        #endregion DataBaseConnectiom

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The route Id is decoded and converted before the session check, so a value that
                // fails to decode lands in the catch and shows "Error on loading data".
                this.Id = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }

                IncidentId = SessionHelper.InitialIncidentLogSession.IncidentLog_Id;
                // Data is loaded only when the session holds a positive incident id; otherwise the
                // page renders with the constructor's permissions.
                if (CommonConstants.CheckNullInt(IncidentId) > 0)
                {
                    IncidentTeamFormation.CommonIncidentTeamFormation igLIObj = new IncidentTeamFormation.CommonIncidentTeamFormation(strConnectionString);
                    int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    IncidentNo = await igLIObj.LoadIncidentNo(IncidentId, OrgId);

                    InitialProblemDescription ins = new InitialProblemDescription();
                    ins.IncidentId = IncidentId;
                    var Data =await  initialproblemDescriptiondb.GetProblemDescriptionData(ins, OrgId, StoreLocationId);
                    // Only the first row is used, so the page handles one description per
                    // incident.
                    ins = Data.FirstOrDefault();
                    if (ins != null)
                    {
                        // Keeping the id in HiddenId makes the next save an update. For example, a
                        // row with Id 12 sets HiddenId to 12 and turns off AllowCreate, so the
                        // save must pass the AllowEdit check.
                        HiddenId = ins.Id;
                        HideNShow = "Hide";
                        if(ins.Id >0)
                        {
                            AllowCreate = false;
                        }
                        // A row returned with Id 0 is treated as not yet saved, so edit and delete
                        // are turned off.
                        if(ins.Id == 0)
                        {
                            AllowEdit = false;
                            AllowDelete = false;
                        }

                        ProblemDescription = ins.ProblemDescription;
                        IncidentTime = ins.IncidentTime;
                        IncidentLocation = ins.IncidentLocation;
                        Who = ins.Who;
                        ProblemCause = ins.ProblemCause;
                    }
                    else
                    {
                        // With no row, only create can remain enabled.
                        AllowEdit = false;
                        AllowDelete = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();

        }
        /// <summary>
        /// Returns "0" as JSON when no user profile is in the session.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string OrgId = "0";
            if (SessionHelper.SecuritySession.UserProfile != null)
                OrgId = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
            return new JsonResult(OrgId);
        }

        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                // Insert needs AllowCreate and update needs AllowEdit; for example, HiddenId 0
                // with AllowCreate false redirects before anything is written.
                if ((HiddenId == 0 && !AllowCreate) || (HiddenId != 0 && !AllowEdit))
                {
                    return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
                }
                long Recordcount = 0;
                InitialProblemDescription problemDescription = new InitialProblemDescription()
                {
                    Id = HiddenId,
                    IncidentId = IncidentId,
                    IncidentTime = IncidentTime ?? "",
                    IncidentLocation = IncidentLocation ?? "",
                    ProblemDescription = ProblemDescription ?? "",
                    ProblemCause = ProblemCause ?? "",
                    Who = Who ?? "",
                    IsObsolete=IsObsolete,
                };

                // A result of 0 or below sets no message, but the request still ends in the
                // redirect below.
                var RecordCount = await initialproblemDescriptiondb.ProblemDescriptionAddUpdate(problemDescription, SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.StoreLocationId);
                Recordcount = RecordCount;

                if (Recordcount > 0)
                {
                    // Success messages are set only when the profile carries a non-empty session
                    // id.
                    if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                    {

                        // problemDescription.Id was copied from HiddenId, so 0 here means the save
                        // was an insert.
                        if (problemDescription.Id == 0)
                        {
                            TempData["Message"] = "Saved Successfully";
                            CheckForSaved = "Saved";
                        }
                        else
                        {
                            TempData["Message"] = "Updated Successfully";
                            CheckForSaved = "Updated";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Every path after the permission check, exceptions included, ends here; the encoded
            // incident id comes back to OnGet as its Id and is decoded there.
            return RedirectToPage("./Index", new { Id = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()) });
        }
        /// <summary>
        /// Passes the document id, the org and the upload configuration to the data layer and
        /// returns its string, or "" if it throws.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                InitialProblemDescription experienceaction = new InitialProblemDescription();
                int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                strData = await initialproblemDescriptiondb.ProblemDescriptionFileGet(ExpId,OrgId,UploadConfiguration);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);
        }

        #region Files   
        public JsonResult OnGetConfiguration()
        {
            string LDConfiguration = string.Empty;

            // A missing setting is reported as "Local Drive", the same default that
            // OnGetDocumentDelete uses.
            if (UploadConfiguration == null)
            {
                LDConfiguration = "Local Drive";
            }
            else
            {
                LDConfiguration = UploadConfiguration;
            }

            return new JsonResult(LDConfiguration);
        }

        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {

                // Each name must be a single path segment, so it cannot climb out of the org's
                // folder. Anything else returns 0.
                if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }

                var connectionString = StorageConnection;
                Microsoft.Azure.Storage.CloudStorageAccount storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(connectionString);
                Microsoft.Azure.Storage.Blob.CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                Microsoft.Azure.Storage.Blob.CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                // Creates the lordefencontainer container on the account if it does not exist yet.
                container.CreateIfNotExists();
              string environment = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
              // Blob path layout: org 3, LetterTitle "15" and Title "a.pdf" give
              // "Content/3/InitialProblemDescriptionDocuments/15/a.pdf".
              string FilePath = AzureStorageProvider.GetAzureFile("Content/" + environment + "/InitialProblemDescriptionDocuments/" + LetterTitle + "/" + Title);

                return new JsonResult(FilePath);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Null or empty counts as a single segment. Otherwise "..", "." and any text containing /
        /// or \ are rejected; "a/b" returns false and "report.pdf" returns true.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            return value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Without delete permission it returns 0 at once. Otherwise it picks a base path and an
        /// upload-type code, lets DOcDelete remove the record and return the file row, and then
        /// deletes the stored file.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                String strPath = String.Empty;
                string UploadType;
                var environment = Environment.WebRootPath;
                // Upload type codes: 1 for local drive under the web root's Content folder, 2 for
                // the DocumentPath app setting, and 3 for any other value, such as Azure, with an
                // empty base path.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = environment + "/Content/";
                    UploadType = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
                    UploadType = "2";
                }
                else
                {
                    UploadType = "3";
                }

                DataSet ds = await initialproblemDescriptiondb.DOcDelete(DELId, UploadType);

                if (CommonConstants.CheckDsIsNull(ds))
                { 
                    var OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    // MaintenenceId supplies the folder segment under
                    // InitialProblemDescriptionDocuments.
                    string fileName = ds.Tables[0].Rows[0]["FileName"].ToString();
                    string AccId = ds.Tables[0].Rows[0]["MaintenenceId"].ToString();

                    // Takes the text after the first dot: "report.v2.pdf" gives "v2". A name with
                    // no dot throws, and the catch returns 0.
                    String fileNameSplit_FileExtention = fileName.Split('.')[1];
                    String FilePath = "";
                    FilePath = strPath + OrgId.ToString() + "/InitialProblemDescriptionDocuments/" + AccId + "/" + fileName;

                    // Files with these extensions are left in storage and 0 is returned, although
                    // DOcDelete has already run by this point.
                    if (fileNameSplit_FileExtention == "aspx" || fileNameSplit_FileExtention == "config" || fileNameSplit_FileExtention == "ashx"
                        || fileNameSplit_FileExtention == "js" || fileNameSplit_FileExtention == "css" || fileNameSplit_FileExtention == "ascx"
                        || fileNameSplit_FileExtention == "master" || fileNameSplit_FileExtention == "rpt" || fileNameSplit_FileExtention == "rdlc"
                        || fileNameSplit_FileExtention == "cs" || fileNameSplit_FileExtention == "dll" || fileNameSplit_FileExtention == "asax"
                        || fileNameSplit_FileExtention == "xsd"
                        )
                    {
                        return new JsonResult(0);
                    }
                    // Any value other than exactly "Azure", null included, deletes from disk, and
                    // a file that is already missing is skipped.
                    if (UploadConfiguration != "Azure")
                    {

                        if (clsFile.Exists(FilePath))
                        {
                            clsFile.Delete(FilePath);
                        }
                    }
                    else
                    {
                        var CommonControllerObj = new CommonController(strConnectionString, _httpContextAccessor, Configuration, Environment);
                        // Builds the blob name with the same layout as OnGetAzureFile, using AccId
                        // as the folder.
                        AzureStorageProvider.DeleteFile("Content/" + OrgId.ToString() + "/InitialProblemDescriptionDocuments/" + AccId + "/" + fileName);
                    }
                }
                // Returns 1 when nothing threw, whether or not CheckDsIsNull accepted the dataset.
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #endregion




        /// <summary>
        /// Looks up descriptions by the given id through a synchronous data-layer call and
        /// serializes the result; returns 0 if an exception is thrown.
        /// </summary>
        public JsonResult OnGetHealthCounselling(long problemdescriptionid)
        {
            try
            {
                ProblemDescriptionId = problemdescriptionid;
                InitialProblemDescription Con = new InitialProblemDescription();
                Con.Id = problemdescriptionid;
                List<InitialProblemDescription> HealthCounsellings = new List<InitialProblemDescription>();
                var HealthCounselling = initialproblemDescriptiondb.GetProblemDescriptions(Con);

                return new JsonResult(HealthCounselling);
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new JsonResult(0);

        }
    }
}
