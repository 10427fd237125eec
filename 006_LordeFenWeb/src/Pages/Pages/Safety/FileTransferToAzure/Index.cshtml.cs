/*
 * Lists the subfolders of the app's web Content folder for the page and answers a JSON request
 * asking whether a named directory holds files. The GET handler uses PathFinder to find the
 * Content folder, stores its path in TempData and loads its immediate subdirectories into
 * DirectoryList. The POST handler reads directoryName from the JSON body and replies with a single
 * DirectoryExist flag. Any exception in either handler is logged through Serilog rather than
 * rethrown.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using LordeFen.Core.Framework.BaseFrameworkBE;
using BaseframeworkDA = LordeFen.Infrastructure.Framework.BaseFrameworkDA;


namespace LordeFen.Web.Pages.Pages.Safety.FileTransferToAzure
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowEdit = false;
        public bool AllowCreate = false;
        [BindProperty]
        public int _Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        public string Validate { get; set; }
        private int RecordNo;
        [BindProperty]
        public long UserId { get; set; }
        [BindProperty]
        public bool Permission { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Env;

        public readonly IConfiguration Configuration;

        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            // The field is set from configuration through getconnectionstring, not from the
            // injected options passed to the base. It must be assigned before the next line, which
            // reads it to set the screen title.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.FileTransferToAzure, strConnectionString);
            Configuration = configuration;
        }
        /// <summary>
        /// Each read of this property builds a new clConn; SecurityServiceClient below does the
        /// same with SecurityDB.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public class GetEmployeeList
        {
            public long EmployeeId { get; set; }
            public string code { get; set; }
            public string photo { get; set; }
            public string sign { get; set; }
        }
        [BindProperty]
        public List<GetEmployeeList> Employeelist { get; set; }
        [BindProperty]
        public DataSet dsResult { get; set; }
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        [BindProperty]
        public string listrecord { get; set; }
        [BindProperty]
        public List<DirectoryInfo> DirectoryList { get; set; }
        [BindProperty]

        public string InputPath { get; set; }

        public void OnGet(string inputPath = null)
        {
            try
            {

                PathFinder path = new PathFinder();
                // PathFinder walks up from the app base directory looking for
                // LordeFen.Web/wwwroot/Content and throws DirectoryNotFoundException if no level
                // has it. The catch then sets ErrorMessage, and DirectoryList stays unset.
                InputPath = path.GetLordeFenAppWebRootPath();
                TempData["InputPath"] = InputPath;

                // Only first-level subdirectories are listed; files in the Content folder itself
                // are not.
                DirectoryList = new DirectoryInfo(InputPath).GetDirectories().ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error loading directory data. Please check the path.";
            }
        }
        public IActionResult OnPostEmployeeDetails([FromBody] dynamic formData)
        {
            try
            {
                // If directoryName is missing, the cast yields null, Path.Combine throws
                // ArgumentNullException, and the catch returns false.
                dynamic value = JObject.Parse(formData.ToString());

                string Path1 = string.Empty;
                // Combining with an empty string returns directoryName unchanged, so "Docs" stays
                // "Docs" and resolves against the process's current directory.
                string path = Path.Combine(Path1, (string)value.directoryName);
                var pathExists = Directory.Exists(path);
                bool DirectoryExist;
                // Only files directly inside count; a folder holding only subfolders gives false.
                if (pathExists && Directory.GetFiles(path).Any())
                {
                    DirectoryExist = true;
                }
                else
                {
                    DirectoryExist = false;
                }
                return new JsonResult(new { DirectoryExist = DirectoryExist });
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error checking files in directory.");
                return new JsonResult(new { DirectoryExist = false });

            }
        }
    }
}
