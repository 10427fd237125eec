/*
 * Serves a Razor page for viewing, editing and deleting one problem-description record of the
 * incident held in the active incident-log session, plus JSON handlers for its attached documents.
 * The constructor reads the connection string, storage settings and upload mode, then works out
 * edit and delete rights, which each POST and the delete handlers check. GET loads the record
 * through the problem-description data class, POST saves it, and the delete handlers call generic
 * delete routines or stored procedures. Document handlers map the upload mode ("Local Drive",
 * "Different Drive", or anything else, such as "Azure") to a numeric flag or a storage location,
 * and all read the organisation from the security session.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using Microsoft.AspNetCore.Hosting;
using System.Configuration;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using LordeFen.Web.Controllers;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Azure.Storage.Blob;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using Enums = LordeFen.Core.Common.Enums;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.InitialProblemDescription
{
    public class UpdateModel : MasterPageModel
    {
        #region Constructor

        /// <summary>
        /// Upload mode from user configuration; null is treated like "Local Drive" by every handler
        /// that reads it.
        /// </summary>
        public readonly string UploadConfiguration;
        /// <summary>
        /// Azure storage connection string from appSettings:StorageConnection, parsed only by
        /// OnGetAzureFile.
        /// </summary>
        public readonly string StorageConnection;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;

        [BindProperty]
        public string ScreenName { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        /// <summary>
        /// Record id posted by the delete form; OnPostDelete uses it both for the delete and for
        /// the redirect back.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// Set by OnGetHealthCounselling from its query value; no other handler here reads it.
        /// </summary>
        [BindProperty]
        public long ProblemDescriptionId { get; set; }

        /// <summary>
        /// Not a bound property, so a posted value cannot set it; only GetPermission assigns it,
        /// and it stays false if the constructor fails before that call.
        /// </summary>
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string ConnectNo { get; set; }

        /// <summary>
        /// Like AllowDelete, filled only by GetPermission and false by default, which makes OnPost
        /// redirect without saving.
        /// </summary>
        public bool AllowEdit { get; set; }

        [BindProperty]
        public LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription InitialProblemDescription { get; set; }

        public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString,
           IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is only logged, so the page can still be built with empty settings
            // and both permission flags left false.
            try
            {
                Environment = _environment;
                // Must run before GetPermission, because the InitialIncidentLog property builds
                // its data object from this value.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Problem Description";
                StorageConnection = configuration["appSettings:StorageConnection"];

                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                _configuration = configuration;
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }

        /// <summary>
        /// Each access builds a new data object on the current connection string; nothing is cached
        /// between calls.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);

        public InitialProblemDescriptionDB ProblemDescriptionDB => new InitialProblemDescriptionDB(strConnectionString);
        private CommonUtilityDB commonUtilitDa => new CommonUtilityDB(strConnectionString);
        /// <summary>
        /// Asks for update and delete rights on discipline D2, using the access type stored in the
        /// incident-log session.
        /// </summary>
        void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Update, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Delete, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType); ;
        }

        #endregion

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The id arrives encoded in the query string, matching the Encode calls used when
                // other handlers redirect here.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Without an active incident-log session there is no incident id to work with, so
                // the user is sent back to the log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");

                }
                IncidentId = SessionHelper.InitialIncidentLogSession.IncidentLog_Id;
                var common = new Pages.Safety.InitialIncidentReport.IncidentTeamFormation.CommonIncidentTeamFormation(strConnectionString);
                int? orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                // Loads the incident number for the session incident and the user's organisation
                // so the page can show it.
                IncidentNo = await common.LoadIncidentNo(Convert.ToInt32(IncidentId), orgId);
                InitialProblemDescription = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription();
                // A decoded id that is not numeric throws here; the catch logs it and the page
                // renders with the values set so far.
                InitialProblemDescription.Id = Convert.ToInt32(Id);
                // A record is fetched only when both the record id and the incident id are
                // positive; otherwise the page shows an empty model carrying just the id.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    long? userid = SessionHelper.SecuritySession.UserProfile.UserId;
                    int? storeLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription> initialProblemDescription = await ProblemDescriptionDB.GetProblemDescriptionData(InitialProblemDescription, orgId, storeLocationId);
                    // Only the first match is kept; if the query returns no rows the model becomes
                    // null.
                    InitialProblemDescription = initialProblemDescription.FirstOrDefault();
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }

        public async Task<IActionResult> OnPost()
        {

            try
            {
                // Users without update rights are sent back to the same record, encoded the same
                // way the GET handler expects.
                if (!AllowEdit)
                {
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(InitialProblemDescription.Id.ToString()) });
                }
                Dictionary<string, string> dictionary = new();
                int? orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                long? userid = SessionHelper.SecuritySession.UserProfile.UserId;
                int? storeLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                // The data layer returns the saved record id; a positive value counts as success.
                long Id = await ProblemDescriptionDB.ProblemDescriptionAddUpdate(InitialProblemDescription, orgId, userid, storeLocationId);
                if (Id > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                    return RedirectToPage("./Create");
                }
                else
                    TempData["ErrorMessage"] = "Error in Updating Data";
                // On a failed save the user returns to the edit page for the same record, with the
                // error message in TempData.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(InitialProblemDescription.Id.ToString()) });
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached only after an exception; the user lands on the Create page with no message
            // set.
            return RedirectToPage("./Create");


        }
        public async Task<IActionResult> OnPostDelete()
        {

            try
            {

                // Nothing is deleted unless the user has delete rights and a positive id was
                // posted; otherwise control falls through to the redirect at the end.
                if (AllowDelete && Id > 0)
                {
                    int r = 0;
                    // Deletes by organisation and id in the named table; the return code selects
                    // the message below.
                    r = await commonUtilitDa.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt32(Id), "sSafety.tIncidentProblemDescription");
                    switch (r)
                    {
                        case -101://  records can't be deleted because of refernce
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                            break;

                        case 0:// In case of No Delete
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;

                        case 1:
                            // An audit entry for the delete is written before the success
                            // redirect, keyed by the record id and tagged with the incident access
                            // and problem-description feature.
                            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
                                   (int)ActivityLog.ActivityEvents.CansafetyIncidentProblem,
                                    Enums.AuditEvents.Delete.ToString(), Convert.ToInt64(Id), "Id-" + Id, (int)Enums.Access.Incident, (int)Enums.Feature.ProblemDescription, false, false, null);
                            TempData["Message"] = "Record Deleted Successfully";
                            return RedirectToPage("./Create");
                        // Any return code other than -101, 0 or 1 lands here.
                        default: // In case of Invalid Number/Alphabet
                            TempData["ErrorMessage"] = "Invalid Code expression";
                            break;

                    }


                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // All paths except a successful delete return to this record's edit page with the
            // encoded id.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });


        }

        /// <summary>
        /// Returns the problem descriptions matching a filter that carries only the given id, as
        /// JSON; after an error it answers 0.
        /// </summary>
        public JsonResult OnGetHealthCounselling(int problemdescriptionid)
        {

            try
            {
                ProblemDescriptionId = problemdescriptionid;
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription initialproblemDes = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription();

                initialproblemDes.Id = problemdescriptionid;
                List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription> DBResponse = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription>();
                var DR = ProblemDescriptionDB.GetProblemDescriptions(initialproblemDes);
                return new JsonResult(DR);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }


        /// <summary>
        /// Returns the scalar string from the photo procedure for one problem description as JSON;
        /// after an error the empty string is returned instead.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                bool delpermission = true;
                bool readpermission = true;
                string conf;
                // Upload mode to flag: null or "Local Drive" gives 1, "Different Drive" gives 2,
                // any other value gives 3.
                if (UploadConfiguration == null)
                {
                    conf = "1";
                }

                else if (UploadConfiguration == "Local Drive")
                {
                    conf = "1";
                }

                else if (UploadConfiguration == "Different Drive")
                {
                    conf = "2";
                }

                else
                {
                    conf = "3";
                }
                // Read and delete permissions are always sent as true; the procedure also gets the
                // flag and the session organisation.
                strData = await clOnnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentProblemDescriptionPhotosGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                   clOnnObj.GetSqlParam("@rProblemDescriptionId", SqlDbType.Int, ExpId.ToString()),
                   clOnnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, 1, readpermission.ToString()),
                   clOnnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, 1, delpermission.ToString()),
                   clOnnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, conf),
                   clOnnObj.GetSqlParam("@rOrgid", SqlDbType.Int, 4,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(strData);
        }

        /// <summary>
        /// Lets client script learn the upload mode, reporting "Local Drive" when none is
        /// configured.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string res = string.Empty;
            if (UploadConfiguration == null)
            {
                res = "Local Drive";
            }

            else
            {
                res = UploadConfiguration;
            }
            return new JsonResult(res);
        }

        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                ////Parse our connection string
                var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);

                ////Create our CloudBlobClient object
                var blobclient = storageAccount.CreateCloudBlobClient();

                ////Get a reference to the container
                var container = blobclient.GetContainerReference("lordefencontainer");
                // The container is created if absent before the title check, so this happens even
                // for requests that are then rejected.
                container.CreateIfNotExists();
                string strOrgId = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();

                // Both names become single folder or file segments of the blob path; either one
                // containing a slash, a backslash, or being "." or "..", gives the answer 0.
                if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }

                // For organisation 7, LetterTitle "12" and Title "a.pdf" the path is
                // "Content/7/InitialProblemDescriptionDocuments/12/a.pdf".
                string filePath = AzureStorageProvider.GetAzureFile("Content/" + strOrgId + "/InitialProblemDescriptionDocuments/" + LetterTitle + "/" + Title);


                return new JsonResult(filePath);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            return new JsonResult(0);


        }

        /// <summary>
        /// True for null or empty input, and for any value other than "." or ".." that has no
        /// forward or back slash; "a.pdf" passes, "../x" and "a\\b" fail.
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
        /// Answers 1 when the handler finishes, including when the procedure returns no usable
        /// data, and 0 when delete rights are missing, the extension is blocked, or an error
        /// occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = string.Empty;

                string delpath = Environment.WebRootPath;

                string conf;
                // Chooses the base folder for local files and the procedure flag; for Azure and
                // other modes the base stays empty because the blob path is built separately.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {

                    strPath = delpath + "/Content/";
                    conf = "1";
                }

                else if (UploadConfiguration == "Different Drive")
                {
                    // With "Different Drive" the base folder comes from the DocumentPath app
                    // setting rather than the web root.
                    strPath = ConfigurationManager.AppSettings["DocumentPath"] + "/";
                    conf = "2";
                }

                else
                {
                    conf = "3";
                }

                // The procedure is called before the extension check below, so it has already run
                // by the time a blocked file answers 0.
                DataSet ds = await clOnnObj.getDataSetAsync("[sSafety].[pDeleteProblemDescrioptionData]", CommandType.StoredProcedure, new SqlParameter[]
               {
                    clOnnObj.GetSqlParam("@id",System.Data.SqlDbType.Int,4,DELId.ToString()),
                    clOnnObj.GetSqlParam("@flag",System.Data.SqlDbType.SmallInt,conf),
               });


                // When the helper accepts the returned set, the first row of the first table gives
                // the stored file name and the folder id.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int orgid = SessionHelper.SecuritySession.UserProfile.OrgId;

                    string fileName = ds.Tables[0].Rows[0]["FileName"].ToString();
                    string letterno = ds.Tables[0].Rows[0]["MaintenenceId"].ToString();
                    string ext = fileName.Split('.')[1];
                    string fullPath = "";
                    // With web root "/w", organisation 7, folder id "12" and file "a.pdf" this
                    // gives "/w/Content/7/InitialProblemDescriptionDocuments/12/a.pdf".
                    fullPath = strPath + orgid + "/InitialProblemDescriptionDocuments/" + letterno + "/" + fileName;
                    // Files with any of these server-side or build extensions are left on disk and
                    // the handler answers 0.
                    if (ext == "aspx" || ext == "config" || ext == "ashx" || ext == "js" || ext == "css" || ext == "ascx" || ext == "master" || ext == "rpt" || ext == "rdlc" || ext == "cs" || ext == "dll" || ext == "asax" || ext == "xsd")
                    {
                        return new JsonResult(0);
                    }


                    // Every mode other than exactly "Azure" is treated as a file on disk, and a
                    // missing file is skipped without error.
                    if (UploadConfiguration != "Azure")
                    {

                        if (System.IO.File.Exists(fullPath))
                        {
                            System.IO.File.Delete(fullPath);

                        }
                    }
                    else
                    {
                        CommonController commonController = new CommonController(strConnectionString, _httpContextAccessor, _configuration, Environment);

                        // The blob path mirrors the one read by OnGetAzureFile, without the local
                        // base folder.
                        AzureStorageProvider.DeleteFile("Content/" + orgid + "/InitialProblemDescriptionDocuments/" + letterno + "/" + fileName);
                    }

                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }

    }



}
