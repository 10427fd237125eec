/*
 * Manages a per-organisation temporary upload area. A client obtains a fresh folder name, lists
 * that folder's files as HTML table rows and deletes single files from it. SimpleFileCopy later
 * moves the folder's files into a permanent folder keyed by a numeric id. Every path is built from
 * a root, "Content", the session user's organisation id and "DiagnosisTemp". IsUnderFolder checks
 * that the client-supplied folder or file name stays inside that root before the disk is touched.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Infrastructure.Component.Alert;
using Serilog;
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        #region file upload
        /// <summary>
        /// Returns JSON whose val holds one row per file: a serial number, a link that opens the
        /// file and a delete action. val is an empty string when the folder is missing or resolves
        /// outside the temp root.
        /// </summary>
        public IActionResult OnPostGetFileUpload([FromBody] object _object)
        {
            string sHtml = string.Empty;
            dynamic jParam = JObject.Parse(_object.ToString());
            string tempRoot = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\" + "DiagnosisTemp";
            string virtualpath = tempRoot + "\\" + jParam.FolderName;
            // A FolderName such as "..\\other" resolves outside tempRoot and is rejected here.
            if (IsUnderFolder(tempRoot, virtualpath) && Directory.Exists(virtualpath))
            {
                string[] allfile = Directory.GetFiles(virtualpath);
                string nsapplicatonpath = appSetting.Value.ApplicationPath;
                short srslno = 0;
                foreach (string file in allfile)
                {
                    srslno = ++srslno;
                    // The URL is the file's path with the WebRootPath prefix removed and the
                    // application path put in front. The single quotes are needed because the href
                    // attribute below is otherwise unquoted.
                    string filepath = "'" + WebUtility.HtmlEncode(nsapplicatonpath + (file.Substring(environment.WebRootPath.Length)).Replace("//", "/")) + "'";
                    string filename = string.Empty;
                    string[] fsplitProject = Path.GetFileName(file).Split('.');
                    string[] fsplitLogo;
                    var filenameA = Path.GetFileName(file);
                    if (fsplitProject.Length > 0)
                    {
                        // The display name is the text before the first underscore of the part
                        // before the first dot, plus the last extension. For example,
                        // "report_ABC.v2.pdf" splits into ["report_ABC","v2","pdf"], giving
                        // "report.pdf".
                        fsplitLogo = fsplitProject[0].Split('_');
                        if (fsplitLogo.Length > 0)
                            filename = fsplitLogo[0] + "." + fsplitProject[fsplitProject.Length - 1];
                    }
                    sHtml += "<tr>";
                    sHtml += "<td>" + srslno.ToString() + "</td>";
                    sHtml += "<td><a style='color: #337ab7' target='_blank' href=" + filepath + ">" + WebUtility.HtmlEncode(filename) + "</a></td>";
                    // The full file name is JavaScript-string encoded and then HTML encoded,
                    // because it sits in a JS string literal inside an attribute.
                    sHtml += "<td><a onclick=\"DeleteFile('" + WebUtility.HtmlEncode(System.Web.HttpUtility.JavaScriptStringEncode(filenameA)) + "');\"><i class='fa fa-trash-o fa-lg' title='Delete'></a></td>";
                    sHtml += "</tr>";
                }
            }
            return new JsonResult(new { val = sHtml });
        }
        #endregion
        #region file upload
        public IActionResult OnPostGetFolderName()
        {
            // The client sends this upper-case GUID back as FolderName in the other calls.
            return new JsonResult(Guid.NewGuid().ToString().ToUpper());
        }
        #endregion
        #region file upload
        /// <summary>
        /// Returns val 1 whether or not a file was deleted, and -101 when an exception is logged.
        /// </summary>
        public IActionResult OnPostRemoveUplodedFile([FromBody] object _object)
        {
            try
            {
                dynamic jParam = JObject.Parse(_object.ToString());
                string tempRoot = environment.WebRootPath + "\\Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\" + "DiagnosisTemp";
                string virtualpath = tempRoot + "\\" + jParam.FolderName;
                if (IsUnderFolder(tempRoot, virtualpath) && Directory.Exists(virtualpath))
                {
                    string filePath = virtualpath + "//" + jParam.FileName;
                    // A second check keeps FileName inside the chosen folder.
                    if (IsUnderFolder(virtualpath, filePath) && System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
                return new JsonResult(new { val = 1 });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { val = -101 });
            }
        }
        #endregion
        /// <summary>
        /// Uses the configured AbsolutePath rather than WebRootPath. It copies each file with
        /// overwrite and then removes the source folder recursively. The target folder is created
        /// even when the source has no files.
        /// </summary>
        public void SimpleFileCopy(string FolderName, long CircularId)
        {
            string tempRoot = "" + appSetting.Value.AbsolutePath + "\\" + "Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\" + "DiagnosisTemp";
            string sourcepath = tempRoot + "\\" + FolderName;
            if (!IsUnderFolder(tempRoot, sourcepath))
            {
                return;
            }
            string targetpath = "" + appSetting.Value.AbsolutePath + "\\" + "Content\\" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "\\" + "DiagnosisParameterTips" + "\\" + CircularId.ToString();
            if (!Directory.Exists(targetpath))
            {
                Directory.CreateDirectory(targetpath);
            }
            string[] files = Directory.Exists(sourcepath) ? Directory.GetFiles(sourcepath) : new string[0];
            foreach (string s in files)
            {
                System.IO.File.Copy(s, Path.Combine(targetpath, Path.GetFileName(s)), true);
            }
            if (Directory.Exists(sourcepath))
            {
                Directory.Delete(sourcepath, true);
            }
        }

        /// <summary>
        /// Compares fully resolved paths case-insensitively. The base gets a trailing separator, so
        /// "Temp2" does not match base "Temp". A path equal to the base fails because its own
        /// separator is trimmed.
        /// </summary>
        private static bool IsUnderFolder(string basePath, string path)
        {
            string fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
