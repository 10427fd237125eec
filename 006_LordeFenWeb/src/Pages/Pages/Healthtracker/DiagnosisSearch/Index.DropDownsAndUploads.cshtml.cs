/*
 * Serves the client-side posts of the diagnosis search page. One group of handlers reads fields
 * from a JSON body through dynamic JObject access and falls back to the signed-in user's store
 * location when the location is zero. Those handlers call a stored procedure through clConnObj and
 * return its first result table as JSON for dropdowns and employee lists. A second group stores
 * uploaded files under an organization folder in wwwroot and lists the files of one upload folder
 * as HTML table rows. For diagnosis files, OnPostGetFolderName makes a GUID folder name,
 * OnPostUploadFiles writes into that folder and OnPostGetFileUpload lists it, and the last two
 * check the folder with IsWithinFolder.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the rounds of one round group at one store location. SetupGroupId and
        /// StoreLocationId must arrive as JSON strings, because int.Parse takes a string; a number,
        /// a missing field or non-numeric text throws, and nothing here catches it.
        /// </summary>
        public JsonResult OnPostBindRoundsByRoundGroup([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            int intRoundGroup = int.Parse(obj.SetupGroupId.Value);
            int intStoreLocationId = int.Parse(obj.StoreLocationId.Value);
            // A zero location means the caller's own location: "0" becomes
            // SecuritySession.UserProfile.StoreLocationId, while "12" stays 12.
            if (intStoreLocationId == 0)
            {
                intStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.Int, intRoundGroup.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,intStoreLocationId.ToString())
                };
            DataSet ds = (DataSet)clConnObj.getDataSet("sExamination.pBindRoundByLocationRoundGroup", objSqlParam);
            // Only Tables[0] goes back to the client; any further result sets from the procedure
            // are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Same lookup shape as OnPostBindRoundsByRoundGroup, but the resolved location is written
        /// to the page's StoreLocationId property rather than to a local. Nothing is awaited, so
        /// the body runs synchronously.
        /// </summary>
        public async Task<JsonResult> OnPostBindVertical([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            // The value goes through ToString before conversion, so both a JSON number and a
            // numeric string work, and a missing field throws.
            int intRoundGroupId = Convert.ToInt32(obj.SetupGroupId.Value.ToString());
            StoreLocationId = Convert.ToInt32(obj.StoreLocationId.Value);
            StoreLocationId = StoreLocationId == 0 ? SecuritySession.UserProfile.StoreLocationId : StoreLocationId;
            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, intRoundGroupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
             };
            DataSet ds = (DataSet)clConnObj.getDataSet("[sExamination].[pBindVerticalLocationRoundGroup]", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Employee autocomplete filtered by employee type. Organization, location and user come
        /// from the session, so the client chooses only the type. The procedure also receives
        /// output parameters for messages and blob settings, but only the first result table is
        /// returned and the output values are never read here.
        /// </summary>
        public async Task<JsonResult> OnPostBindEmpType([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            int EmployeeType = Convert.ToInt32(obj.EmployeeType.Value);
            #region
            SqlParameter[] objSqlParam = new SqlParameter[]{

                clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationType", SqlDbType.Int, EmployeeType.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),

                 clConnObj.GetSqlParam("@rValue", SqlDbType.Int),
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, "",100,"Output"),
                clConnObj.GetSqlParam("@rceptionMessage", SqlDbType.VarChar,"",0,"Output"),
                clConnObj.GetSqlParam("@rMessageCode", SqlDbType.Int, 0,0,"Output"),
                clConnObj.GetSqlParam("@rBlobAccountName", SqlDbType.VarChar,appSetting.Value.BlobAccountName,100,"Output"),
                clConnObj.GetSqlParam("@rBlobAccountKey", SqlDbType.VarChar,appSetting.Value.BlobAccountKey.ToString(),255,"Output"),
                clConnObj.GetSqlParam("@rBlobEnpoint", SqlDbType.VarChar,appSetting.Value.BlobEnpoint,300,"Output"),

                clConnObj.GetSqlParam("@rOperation", SqlDbType.VarChar, ""),
             };
            DataSet ds = (DataSet)clConnObj.getDataSet("pBindEmployeeAutoComplete", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            #endregion
        }

        public async Task<JsonResult> OnPostBindEmpSubType([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            int EmployeeSubType = Convert.ToInt32(obj.EmployeeType.Value);
            #region GetEmployee
            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rOrganizationId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationType",SqlDbType.Int, EmployeeSubType.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rValue",SqlDbType.Int,""),
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar,"",100,"Output"),
                clConnObj.GetSqlParam("@rceptionMessage", SqlDbType.VarChar,"",0,"Output"),
                clConnObj.GetSqlParam("@rMessageCode", SqlDbType.Int, 0,0,"Output"),
                clConnObj.GetSqlParam("@rBlobAccountName", SqlDbType.VarChar,appSetting.Value.BlobAccountName,100,"Output"),
                clConnObj.GetSqlParam("@rBlobAccountKey", SqlDbType.VarChar,appSetting.Value.BlobAccountKey.ToString(),255,"Output"),
                clConnObj.GetSqlParam("@rBlobEnpoint", SqlDbType.VarChar,appSetting.Value.BlobEnpoint,300,"Output"),
                clConnObj.GetSqlParam("@rOperation",SqlDbType.VarChar,""),
             };
            DataSet ds = (DataSet)clConnObj.getDataSet("pBindEmployeeAutoComplete", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            #endregion
        }

        public async Task<JsonResult> OnPostBindSectorData([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            int EmployeeSubType = Convert.ToInt32(obj.Sector.Value);
            int SetupGroupId = Convert.ToInt32(obj.SetupGroupId.Value);
            StoreLocationId = Convert.ToInt32(obj.StoreLocationId.Value);
            StoreLocationId = StoreLocationId == 0 ? SecuritySession.UserProfile.StoreLocationId : StoreLocationId;

            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rLocationType", SqlDbType.Int, EmployeeSubType.ToString()),
                clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
             };
            DataSet ds = (DataSet)clConnObj.getDataSet("sEmployee.pBindLocationSubGroup", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostBindLocationSubGroup([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            int GroupId = Convert.ToInt32(obj.GroupId.Value);
            #region Registration
            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rLocationType", SqlDbType.Int, GroupId.ToString()),
             };
            DataSet ds = (DataSet)clConnObj.getDataSet("sEmployee.pBindLocationSubGroup", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            #endregion
        }

        public async Task<JsonResult> OnPostGetEmployeeListAutoComplate([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            bool IsAutoSearch = Convert.ToBoolean(obj.IsAutoSearch.Value);
            int Sector = Convert.ToInt32(obj.Sector.Value);
            int ParticipantType = Convert.ToInt32(obj.ParticipantType.Value);
            // Employee and EmployeeNumber are assigned straight from Value to string, so they must
            // be JSON strings or null; a JSON number would throw at assignment.
            string Employee = (obj.Employee.Value);
            string EmployeeNumber = obj.EmployeeNumber.Value;
            int UserTypeControl = IsAutoSearch == true ? 1 : 0;
            #region
            SqlParameter[] objSqlParam = new SqlParameter[]{

                clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationType", SqlDbType.Int, Sector.ToString()),
                clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, ParticipantType.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.VarChar,Employee),
                clConnObj.GetSqlParam("@rValue", SqlDbType.Int, EmployeeNumber),
                clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.VarChar, UserTypeControl.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.VarChar, SecuritySession.UserProfile.UserId.ToString()),
            };
            DataSet ds = (DataSet)clConnObj.getDataSet("sExamination.pBindEmployeeListFromLocationGroupType", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            #endregion
        }

        /// <summary>
        /// Round groups for a location, with the same zero-means-session-location rule, and the
        /// result is stored on StoreLocationId.
        /// </summary>
        public async Task<JsonResult> OnPostBindRoundsGroup([FromBody] object str)
        {
            dynamic obj = JObject.Parse(str.ToString());
            StoreLocationId = Convert.ToInt32(obj.StoreLocationId.Value);
            StoreLocationId = StoreLocationId == 0 ? SecuritySession.UserProfile.StoreLocationId : StoreLocationId;
            SqlParameter[] objSqlParam = new SqlParameter[]{
                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString())
              };
            DataSet ds = (DataSet)clConnObj.getDataSet("sExamination.pBindRoundGroupByLocation", objSqlParam);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Saves the first posted file under the organization's Content folder. Files[0] throws
        /// when no file was sent, and the catch turns that into the generic error response.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel()
        {
            try
            {
                var files = Request.Form.Files[0];
                dynamic fileName = files.FileName;

                // The extension is checked before anything is written; a rejected file returns
                // responseCode -1 and "File is not valid".
                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                {
                    string strstudentpicture = "";
                    // The path is relative with backslash separators, and each organization's
                    // files land in their own OrgId subfolder.
                    string path = "wwwroot\\Content\\" + SecuritySession.UserProfile.OrgId.ToString() + "\\";
                    Common.Common objCommon = new Common.Common(strConnectionString, null);
                    // The stored name ignores the client's name apart from its extension. It is
                    // built from a fixed prefix, then month, day, four-digit year, 12-hour hour,
                    // minutes, seconds, six fraction digits and AM/PM with no separators, then the
                    // original extension.
                    strstudentpicture = "SendMobileNotification_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(fileName).ToString();
                    var inResult = await objCommon.UploadImage(strstudentpicture, files, path);
                    if (inResult)
                    {
                        // The generated name is sent back because the client has no other way to
                        // know where the file was stored.
                        return new JsonResult(new { responseCode = 1, message = "File Uploaded Successfully", fileName = strstudentpicture });
                    }
                    else
                    {
                        return new JsonResult(new { responseCode = -1, message = "Error in file Uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { responseCode = -1, message = "File is not valid" });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { responseCode = -1, message = "Error in file Uploading" });
            }
        }

        public async Task<JsonResult> OnPostUploadFiles()
        {
            try
            {
                string FolderName = string.Empty;
                // Request.Form enumerates the non-file fields, so FolderName ends up holding the
                // last field's value. With no fields it stays empty and the file goes straight
                // into the DiagnosisTemp base folder.
                foreach (var i in Request.Form)
                {
                    FolderName = i.Value.ToString();
                }
                var files = Request.Form.Files[0];
                dynamic fileName = files.FileName;
                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                {
                    string strstudentpicture = "";
                    string FileNewName = string.Empty;
                    // Builds the name stem by removing underscores and spaces and keeping the text
                    // before the first dot. For example, "my_report v2.pdf" becomes "myreportv2",
                    // and the file is saved as "myreportv2_DiagnosisTips<timestamp>.pdf". Split
                    // always yields at least one element, so the Length check always passes.
                    string[] FileName = fileName.Replace("_", "").Replace(" ", "").Split(".");
                    if (FileName.Length > 0)
                    {
                        FileNewName = FileName[0];
                    }
                    string basePath = "wwwroot\\Content\\" + SecuritySession.UserProfile.OrgId.ToString() + "\\DiagnosisTemp\\";
                    string path = basePath + FolderName + "\\";
                    // Rejects folder values such as "..\other" that resolve outside DiagnosisTemp,
                    // before any file is written.
                    if (!IsWithinFolder(basePath, path))
                    {
                        return new JsonResult(new { responseCode = -1, message = "Error in file uploading" });
                    }
                    Common.Common objCommon = new Common.Common(strConnectionString, null);
                    strstudentpicture = FileNewName + "_DiagnosisTips" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(fileName).ToString();
                    var inResult = await objCommon.UploadImage(strstudentpicture, files, path);
                    if (inResult)
                    {
                        return new JsonResult(new { responseCode = 1, message = "File Imported Successfully", fileName = strstudentpicture });
                    }
                    else
                    {
                        return new JsonResult(new { responseCode = -1, message = "Error in file uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { responseCode = -1, message = "File is not valid" });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { responseCode = -1, message = "Error in file uploading" });
            }
        }

        /// <summary>
        /// Builds HTML rows for the files in one DiagnosisTemp subfolder, using the absolute
        /// WebRootPath. When the folder is missing or outside the base, Html comes back as an empty
        /// string.
        /// </summary>
        public IActionResult OnPostGetFileUpload([FromBody] object _object)
        {
            string html = string.Empty;
            dynamic obj = JObject.Parse(_object.ToString());
            string strBaseFolderPath = environment.WebRootPath + "\\Content\\" + SecuritySession.UserProfile.OrgId.ToString() + "\\DiagnosisTemp\\";
            string strGetFileFolderPath = strBaseFolderPath + obj.FolderName.Value;
            if (IsWithinFolder(strBaseFolderPath, strGetFileFolderPath) && System.IO.Directory.Exists(strGetFileFolderPath))
            {
                // Directory.GetFiles does not promise sorted order, so the row numbers follow
                // whatever order it returns.
                var GetListOfAllFiles = System.IO.Directory.GetFiles(strGetFileFolderPath);
                var rootPath = appSetting.Value.ApplicationPath;
                short SRNO = 0;
                foreach (var i in GetListOfAllFiles)
                {
                    SRNO++;
                    // The URL is ApplicationPath plus the file path after WebRootPath. For
                    // example, "C:\site\wwwroot\Content\7\DiagnosisTemp\F\x.pdf" yields
                    // ApplicationPath + "\Content\7\DiagnosisTemp\F\x.pdf". The Replace only
                    // collapses "//", so backslashes remain. The result is HTML-encoded and
                    // single-quoted because it goes into an href attribute.
                    var UploadDocuments = "'" + System.Net.WebUtility.HtmlEncode(rootPath + i.Substring(environment.WebRootPath.Length).Replace(@"//", "/")) + "'";
                    string FileNewName = string.Empty;
                    // Reverses the naming done in OnPostUploadFiles by keeping the text before the
                    // first underscore and the last extension. For example,
                    // "myreportv2_DiagnosisTips…PM.pdf" is shown as "myreportv2.pdf", which is why
                    // upload strips underscores from the stem.
                    string[] FileName = System.IO.Path.GetFileName(i).Split(".");
                    if (FileName.Length > 0)
                    {
                        string[] FileNames = FileName[0].Split("_");
                        if (FileNames.Length > 0)
                        {
                            FileNewName = FileNames[0] + "." + FileName[FileName.Length - 1];
                        }
                    }
                    string NFile = System.IO.Path.GetFileName(i);
                    html = html + "<tr>";
                    html = html + "<td>" + SRNO.ToString() + "</td>";
                    html = html + @"<td><a style='color: #337ab7' target='_blank' href=" + UploadDocuments + ">" + System.Net.WebUtility.HtmlEncode(FileNewName) + "</a></td>";
                    // The delete link carries the full stored name, JavaScript-encoded because it
                    // sits inside a quoted string in an onclick attribute.
                    html = html + @"<td><a onclick=""DeleteFile('" + System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(NFile) + @"');""><i class='fa fa-trash-o fa-lg' title='Delete'></a></td>";
                    html = html + "</tr>";
                } 
            }
            return new JsonResult(new { Html = html });
        }
        /// <summary>
        /// Returns a new uppercase GUID, the kind of value OnPostUploadFiles and
        /// OnPostGetFileUpload append to the DiagnosisTemp base to group one set of uploads.
        /// </summary>
        public IActionResult OnPostGetFolderName()
        {
            var FolderName = Guid.NewGuid().ToString().ToUpper();
            return new JsonResult(FolderName);
        }

        /// <summary>
        /// Both paths are made absolute, so any ".." is resolved. Trailing slashes are trimmed and
        /// one separator is added back, so "…\Temp\" does not match "…\Temp2\". The prefix test
        /// ignores case, and a candidate equal to the base passes. For example, base + "..\x\"
        /// resolves to "…\Content\7\x\" and returns false.
        /// </summary>
        private static bool IsWithinFolder(string basePath, string candidatePath)
        {
            string fullBase = System.IO.Path.GetFullPath(basePath).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            string fullCandidate = System.IO.Path.GetFullPath(candidatePath).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return fullCandidate.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
