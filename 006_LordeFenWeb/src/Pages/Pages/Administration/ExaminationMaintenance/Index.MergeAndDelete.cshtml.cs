/*
 * Handles two admin page posts that merge one participant's examinations into another and delete
 * an employee's examinations, each driven by stored procedures whose result tables also list the
 * document files to move or remove. Both handlers map the UploadConfiguration text to a storage
 * type id (1 local, 2 other drive, 3 otherwise), pass it to the database and pick the
 * file-handling branch from it. Merge resolves both codes to source ids, runs the merge, audits,
 * and on a result of 1 moves each listed folder or file from the old code's HistoryData path to
 * the new one. Delete validates first, then for each returned examination removes its files and,
 * when a session id is present, deletes the record between two audit entries. IsInsideFolder
 * bounds the recursive local folder delete.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using LordeFen.Infrastructure.Helper;
using Microsoft.Data.SqlClient;
using LordeFen.Web.Controllers;
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Web;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.Auth;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostMeargeExaminations([FromBody] Object str)
        {
            // The body is re-serialised and parsed as a JSON object, so oCode and nCode must be
            // present as top-level keys; a missing key fails here, before any database call.
            dynamic d = JObject.Parse(str.ToString());
            string oCode = d.oCode.Value;
            string nCode = d.nCode.Value;

            long participant1SourecId = 0;
            long participant2SourecId = 0;

            // The setup id is the organisation's id for the ExaminationSetup type and is sent to
            // the merge procedure as @rSetupId.
            int SetupId = IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)LordeFen.Core.Common.CommonEnum.IdType.ExaminationSetup);

            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetParticipantSourceId]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOCode", SqlDbType.VarChar, 300, oCode),
                     clConnObj.GetSqlParam("@rNCode", SqlDbType.VarChar, 300, nCode)
                    );

            // Both source ids come from the first row of the first table; an empty table or a null
            // column throws here, before any merge runs.
            participant1SourecId = long.Parse(ds.Tables[0].Rows[0]["Participant1SourecId"].ToString());
            participant2SourecId = long.Parse(ds.Tables[0].Rows[0]["Participant2SourecId"].ToString());

            // Maps storage settings to the type id the procedures expect: null, empty or "Local
            // Drive" gives 1, "Different Drive" gives 2, and any other text, for example a blob
            // setting, gives 3.
            int TypeId = string.IsNullOrEmpty(UploadConfiguration) ||  UploadConfiguration == "Local Drive" ? 1 : UploadConfiguration == "Different Drive" ? 2 : 3;

            DataSet ds1 = await clConnObj.getDataSetAsync("[sExamination].[pMeargeExaminations]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipant1SourceId", SqlDbType.BigInt, 8, participant1SourecId.ToString()),
                    clConnObj.GetSqlParam("@rParticipant2SourceId", SqlDbType.BigInt, 8, participant2SourecId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 8, TypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, SetupId.ToString())
                    );

            // A result of 1 is the only value that leads on to moving files; the same integer is
            // returned to the client at the end.
            int result = LordeFen.Core.Common.Common.CheckDsIsNull(ds) ? Convert.ToInt32(ds1.Tables[0].Rows[0]["Result"].ToString()) : 0;

            /*audit code*/
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                // The audit entry is written whatever the merge result was, as long as the session
                // has an id.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                    (int)CommonEnum.TrackPage.ExaminationMaintenance, "Merge Examination", 0, "",
                    (short)CommonEnum.AuditActivityType.Delete, (int)CommonEnum.TrackHeadOption.Admin, false, false);
            }

            if (result == 1)
            {
                CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);

                // Even the TypeId 3 branch needs table 1 to have rows, although it reads its files
                // from table 2.
                if (ds1 != null && ds1.Tables.Count > 1 && ds1.Tables[1].Rows.Count > 0)
                {
                    // Main type ids from the procedure are turned into folder names with this
                    // list; an id not in it, such as 8, gives null, which concatenates as an empty
                    // path segment.
                    var fileMainTypeLst = new List<SelectListItem>
                    {
                        new SelectListItem {Value = "1", Text = "Periodic"},
                        new SelectListItem {Value = "2", Text = "Pre Employment"},
                        new SelectListItem {Value = "3", Text = "Pre Placement"},
                        new SelectListItem {Value = "4", Text = "Pre Retirement"},
                        new SelectListItem {Value = "5", Text = "Post Sickness"},
                        new SelectListItem {Value = "6", Text = "Wellness"},
                        new SelectListItem {Value = "7", Text = "Other"},
                        new SelectListItem {Value = "9", Text = "Post Accident"},
                    };

                    // Type 3 moves individual named files listed in table 2; other types move
                    // whole folders listed in table 1, passing a null file name.
                    if (TypeId == 3)
                    {
                        if (ds1 != null && ds1.Tables.Count > 2 && ds1.Tables[2].Rows.Count > 0)
                        {
                            for (int i = 0; i < ds1.Tables[2].Rows.Count; i++)
                            {
                                string fsetupid = ds1.Tables[2].Rows[i]["t_SetupId"].ToString();
                                string MainTypeId = ds1.Tables[2].Rows[i]["t_MainTypeId"].ToString();
                                string MainType = fileMainTypeLst.Where(x => x.Value == MainTypeId).Select(x => x.Text).FirstOrDefault();

                                // Paths follow OrgId/HistoryData/MainType/SetupId/Code, so with
                                // OrgId 5, type 1 and setup 12, code A1 becomes
                                // 5/HistoryData/Periodic/12/A1.
                                string oDirectory = SecuritySession.UserProfile.OrgId.ToString() + "/HistoryData/" + MainType + "/" + fsetupid + "/" + oCode;
                                string nDirectory = SecuritySession.UserProfile.OrgId.ToString() + "/HistoryData/" + MainType + "/" + fsetupid + "/" + nCode;

                                string filename = ds1.Tables[2].Rows[i]["t_FileName"].ToString();

                                try
                                {
                                    _commonController.TransferDocuments(oDirectory, nDirectory, UploadConfiguration, filename);
                                }
                                catch (Exception ex)
                                {
                                    // A failed transfer is only logged; the loop goes on with the
                                    // next row and the client still receives result 1.
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (ds1 != null && ds1.Tables.Count > 1 && ds1.Tables[1].Rows.Count > 0)
                        {
                            for (int i = 0; i < ds1.Tables[1].Rows.Count; i++)
                            {
                                string fsetupid = ds1.Tables[1].Rows[i]["t_SetupId"].ToString();
                                string MainTypeId = ds1.Tables[1].Rows[i]["t_MainTypeId"].ToString();
                                string MainType = fileMainTypeLst.Where(x => x.Value == MainTypeId).Select(x => x.Text).FirstOrDefault();
                                string oDirectory = SecuritySession.UserProfile.OrgId.ToString() + "/HistoryData/" + MainType + "/" + fsetupid + "/" + oCode;
                                string nDirectory = SecuritySession.UserProfile.OrgId.ToString() + "/HistoryData/" + MainType + "/" + fsetupid + "/" + nCode;

                                try
                                {
                                    _commonController.TransferDocuments(oDirectory, nDirectory, UploadConfiguration, null);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                    

                }
            }            

            return new JsonResult(result);
        }

        public async Task<JsonResult> OnPostDeleteEmployeeExamination([FromBody] Object str)
        {
            dynamic d = JObject.Parse(str.ToString());
            string EmpCode = d.EmpCode.Value;
            // SetupId is parsed from the JSON value as text, so a non-numeric value throws before
            // validation.
            int SetupId = int.Parse(d.SetupId.Value);
            int TypeId = string.IsNullOrEmpty(UploadConfiguration) || UploadConfiguration == "Local Drive" ? 1 : UploadConfiguration == "Different Drive" ? 2 : 3;
            string EmpCodeLike = d.EmpCodeLike.Value;
            string _str = string.Empty;

            // The validation procedure returns examinations in table 0, main type data in table 1
            // and, for type 3, blob file rows in table 2 keyed by ExaminationId.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pValidateDeleteEmployeeExamination]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEmpCode", SqlDbType.VarChar, 300, EmpCode),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, SetupId.ToString()),
                     clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 8, TypeId.ToString()),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 500, EmpCodeLike.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string EId = ds.Tables[0].Rows[i]["ExaminationId"].ToString();
                    long ExaminationId = long.Parse(EId);
                    // Rows with an id of 0 or less are skipped entirely: no files, audit or record
                    // deletion.
                    if (ExaminationId > 0)
                    {
                        

                        #region Documents Delete
                        // All file removal for one examination shares this try, so the first
                        // failure skips that examination's remaining files, yet the record
                        // deletion below still runs.
                        try
                        {
                            if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                            {

                                if (TypeId == 3)
                                {
                                    if (ds.Tables.Count > 2 && ds.Tables[2].Rows.Count > 0)
                                    {
                                        // EId has already parsed as a long, so the filter
                                        // expression is a plain numeric comparison selecting this
                                        // examination's file rows.
                                        var examinations_DT = ds.Tables[2].Select("ExaminationId = " + EId);
                                        foreach (var dr in examinations_DT)
                                        {
                                            string filename = dr["name"].ToString();
                                            string mtype = dr["Maintype"].ToString();
                                            // The blob path uses the request's SetupId and
                                            // EmpCode, not values from the file row, so every file
                                            // for the employee is looked up under the same setup
                                            // folder.
                                            string folderPath = SecuritySession.UserProfile.OrgId + "/HistoryData/" + mtype + "/" + SetupId + "/" + EmpCode;
                                            CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                                            CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                                            var cloudBlobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                                            // Ensures the container exists before a blob reference
                                            // is taken from it.
                                            cloudBlobContainer.CreateIfNotExists();
                                            var blob = cloudBlobContainer.GetBlockBlobReference("Content/" + folderPath + "/" + filename);
                                            MemoryStream memoryStream = new MemoryStream();
                                            // The whole blob is downloaded to confirm it exists
                                            // and has content; a missing blob raises a storage
                                            // exception that lands in the catch below.
                                            blob.DownloadToStream(memoryStream);
                                            if (memoryStream.Length > 0)
                                            {
                                                memoryStream.Position = 0;
                                                // The using block disposes the downloaded copy once
                                                // the delete call has been made.
                                                using (memoryStream)
                                                {

                                                    _commonController.DeleteBlobFile("Content/" + folderPath + "/" + filename);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-blob storage uses only the first row of table 1 for the
                                    // main type folder, and the whole employee folder is then
                                    // removed recursively.
                                    string MainTypeId = ds.Tables[1].Rows[0]["Id"].ToString();
                                    string MainType = ds.Tables[1].Rows[0]["Maintype"].ToString();
                                    string folderPath = SecuritySession.UserProfile.OrgId + "/HistoryData/" + MainType + "/" + SetupId + "/" + EmpCode;
                                    string historyRoot = env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/HistoryData";
                                    folderPath = env.WebRootPath + "/Content/" + folderPath;
                                    // The resolved folder must sit under this organisation's
                                    // HistoryData root, so an EmpCode such as ../../x that
                                    // resolves elsewhere causes nothing to be deleted.
                                    if (IsInsideFolder(historyRoot, folderPath) && Directory.Exists(folderPath))
                                    {
                                        Directory.Delete(folderPath, true);
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            Log.Error("---- Examination Maintenance file del error ------");
                        }
                        #endregion

                        // Files are removed regardless, but the record delete and both audit
                        // entries happen only when the session has an id.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                                (int)CommonEnum.TrackPage.ExaminationMaintenance, "Delete Examination", 0, "Start Delete Examination : " + EId,
                                (short)CommonEnum.AuditActivityType.Delete, (int)CommonEnum.TrackHeadOption.Admin, false, false);

                            //Examination 
                            clConnObj.ExecuteNonQuerySQL("[sTool].[pEmployeeExaminationDelete]",
                                      clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, 8, EId),
                                      clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId)
                                      );

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (int)CommonEnum.TrackPage.ExaminationMaintenance, "Delete Examination", 0, "",
                            (short)CommonEnum.AuditActivityType.Delete, (int)CommonEnum.TrackHeadOption.Admin, false, false);
                        }

                    }
                }
            }
            else
            {
                // This message is returned only when validation gives no examinations; otherwise
                // an empty string is returned, whatever happened per examination.
                _str = "There is no examination done";
            }

            return new JsonResult(_str);
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks, ignoring case, that the path lies
        /// within baseFolder or is the folder itself.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling such as /a/HistoryData2 from matching the
            // root /a/HistoryData by prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

    }
}
