/*
 * Deletes one stored document: a stored procedure picked by the storage setting removes the record
 * and returns its details, and from those the handler builds the file path and removes the file
 * from disk or Azure storage. The storage setting drives both the procedure choice and where the
 * file is removed. The delete right is checked first, and an audit entry is written last.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Serilog;
using System.Configuration;
using System.Data;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAction(string Obj)
        {
            // Parsing sits outside the try, so invalid JSON throws out of the handler instead of
            // returning the empty reply.
            dynamic json = JObject.Parse(Obj.ToString());
            try
            {
                // Without the delete right the reply is an empty string, the same as a failure.
                if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.DeleteDocument))
                {
                    return new JsonResult("");
                }
                DataSet ds;

                // No setting or "Local Drive" uses prc_deleteDocsById, "Different Drive" uses
                // prc_deleteoutsideDocsById, and any other text uses the Azure procedure.
                if (UploadConfiguration == null)
                {
                    ds = await clConnObj.getDataSetAsync("prc_deleteDocsById", CommandType.StoredProcedure, clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, Convert.ToInt32(json.id.Value).ToString()));
                }
                else if (UploadConfiguration == "Local Drive")
                {
                     ds = await clConnObj.getDataSetAsync("prc_deleteDocsById", CommandType.StoredProcedure, clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, Convert.ToInt32(json.id.Value).ToString()));
                }
                else if (UploadConfiguration == "Different Drive")
                {
                     ds = await clConnObj.getDataSetAsync("prc_deleteoutsideDocsById", CommandType.StoredProcedure, clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, Convert.ToInt32(json.id.Value).ToString()));
                }
                else
                {
                     ds = await clConnObj.getDataSetAsync("prc_deleteDocsAzureById", CommandType.StoredProcedure, clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, Convert.ToInt32(json.id.Value).ToString()));
                }

                // The procedure runs before any file work, so a later exception still returns an
                // empty reply after it has run.
                int orgId = SecuritySession.UserProfile.OrgId;
                // These fields come from the first row of the first table; an empty result throws
                // here and ends in the catch.
                string entity_name = ds.Tables[0].Rows[0]["Title"].ToString();
                string entity_id = ds.Tables[0].Rows[0]["setupid"].ToString();
                string entity_code = ds.Tables[0].Rows[0]["Code"].ToString();
                string file_name = ds.Tables[0].Rows[0]["name"].ToString();

                string fileWithPath = "/Content/";
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                    fileWithPath = "/Content/";
                else if (UploadConfiguration == "Different Drive")
                    fileWithPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";

                string[] arrSplitPath = file_name.Split(new Char[] { '.' });
                // The text after the first dot is taken as the extension: "report.pdf" gives
                // "pdf". A name with no dot throws here.
                string FileExtensionName = arrSplitPath[1];
                string file_path = "";
                // For example, orgId 5, Title "X", setupid 12, Code "C1" and "report.pdf" give
                // "/Content/5/HistoryData/X/12/C1/report.pdf".
                file_path = fileWithPath + orgId + "/HistoryData/" + entity_name + "/" + entity_id + "/" + entity_code + "/" + file_name;

                // Files with these extensions are never removed from storage. The comparison is
                // case-sensitive.
                if (FileExtensionName != "aspx" && FileExtensionName != "config" && FileExtensionName != "ashx" && FileExtensionName != "js" && FileExtensionName != "css" && FileExtensionName != "ascx" && FileExtensionName != "master" && FileExtensionName != "rpt" && FileExtensionName != "rdlc" && FileExtensionName != "cs" && FileExtensionName != "dll" && FileExtensionName != "asax" && FileExtensionName != "xsd")
                {
                    var strPath = "";

                    if (UploadConfiguration == "Different Drive")
                    {
                        file_path = DocumentPath + "/" + file_path;
                        // Strips a leading '~' and swaps '/' for the platform separator so the
                        // path works on the local file system.
                        file_path = file_path.TrimStart('~').Replace("/", Path.DirectorySeparatorChar.ToString());
                        strPath = file_path;
                    }
                    else if (UploadConfiguration == "Local Drive")
                    {
                        // Local paths resolve under the web root, so "/Content/..." becomes
                        // WebRootPath plus that path.
                        strPath = environment.WebRootPath + file_path;
                    }

                    // With no storage setting, strPath stays empty, so no file is touched.
                    if (UploadConfiguration != "Azure")
                    {
                        // A missing file is skipped, not treated as an error.
                        if (System.IO.File.Exists(@strPath))
                        {
                            System.IO.File.Delete(@strPath);
                        }
                    }
                    else
                    {
                        CommonController commonController = new CommonController(strConnectionString, _httpContextAccessor, config, environment);
                        AzureStorageProvider.DeleteFile("Content/" + orgId + "/HistoryData/" + entity_name + "/" + entity_id + "/" + entity_code + "/" + file_name);
                    }
                }
                // The audit entry is written whether or not a file was removed.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20339, "Delete", 0, "", 3, 2023, false, false);

                return new JsonResult("Deleted");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
