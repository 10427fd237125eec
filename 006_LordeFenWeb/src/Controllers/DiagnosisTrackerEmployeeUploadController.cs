/*
 * Saves one uploaded file into a per-organization diagnosis temp folder under the app's Content
 * directory and reports the client's file name back as JSON. The constructor takes connection
 * settings from the OrgId header when there is no session profile, otherwise from the session
 * profile. The clConnObj and commonFunction properties build new helpers from those settings on
 * each read. ProcessRequest always places files using the session profile's OrgId, so it needs a
 * signed-in session even when the header supplied the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public class DiagnosisTrackerEmployeeUploadController : Controller
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        public IWebHostEnvironment environment;
        private readonly IConfiguration configuration;

        public DiagnosisTrackerEmployeeUploadController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment env)
        {
            _context = httpContextAccessor;
            this.configuration = configuration;
            // When the header is empty and UserProfile is null, the else branch dereferences null
            // and construction throws.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, configuration);
            }
            environment = env;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString,configuration);
            }
        }

        public JsonResult ProcessRequest(string name, string id, string FolderName, List<IFormFile> files)
        {
            try
            {
                string targetFilePath = environment.ContentRootPath + "/Content/";
                FolderName = FolderName ?? string.Empty;

                string tempFolderPath = Path.GetFullPath((targetFilePath + SecuritySession.UserProfile.OrgId.ToString()) + "//DiagnosisTemp//");
                string folderPath = Path.GetFullPath(tempFolderPath + FolderName + "//");
                // Any FolderName that resolves outside the organization's DiagnosisTemp folder,
                // such as one with '..' segments, gets an empty result instead.
                if (!folderPath.StartsWith(tempFolderPath, StringComparison.Ordinal))
                {
                    return new JsonResult("");
                }

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                    targetFilePath = folderPath;
                }
                else
                {
                    targetFilePath = folderPath;
                }

                // Only the first file is stored. An empty list throws here, and the catch returns
                // an empty result.
                var file = files[0];
                string FileNameOnly = string.Empty;
                // Example: 'my_scan report.v2.png' becomes 'myscanreport', the part before its
                // first dot. The extension 'png' comes from the original name, giving
                // 'myscanreport_DiagnosisTips', then a 12-hour timestamp with fractional seconds
                // and AM/PM, then '.png'.
                string[] sites = Path.GetFileName(file.FileName).Replace("_","").Replace(" ","").Split('.');
                if(sites.Length > 0)
                {
                    FileNameOnly = sites[0];
                }
                var fileName = file.FileName;
                var image = Path.GetExtension(fileName).Replace(".", "");
                fileName = FileNameOnly + "_DiagnosisTips" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + image.ToString();

                // FileMode.Create overwrites any existing file with the same name.
                using (var stream = new FileStream(targetFilePath + fileName, FileMode.Create))
                {
                    file.CopyTo(stream);
                }
                // Returns the client's original file name, not the timestamped name written to
                // disk.
                return new JsonResult(file.FileName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

    }
}
