/*
 * Copies every top-level file from a staging folder into the storage chosen by the upload
 * configuration value, then saves a program document record for each file. A null value or "Local
 * Drive" stores files under the web root's Content folder, and "Different Drive" stores them under
 * the configured DocumentPath. "Azure" uploads them as blobs through AzureStorageProvider. After
 * storing, the staging folder is deleted. The return codes are 1 when the copy runs without error,
 * 2 when it failed and was logged, and 3 for an empty path.
 */
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Wellness.Program
{
    /// <summary>
    /// Class ProgramDocumentMaster.
    /// </summary>
    public class ProgramDocumentMaster
    {

        /// <summary>
        /// The application configuration
        /// </summary>
        public readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// The HTTP context accessor
        /// </summary>
        public readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// The environment
        /// </summary>
        public readonly IWebHostEnvironment _environment;
        public IConfiguration _config;


        /// <summary>
        /// Read from appSettings:DocumentPath; it is the base folder for the "Different Drive"
        /// option.
        /// </summary>
        public readonly string DocumentPath;

        /// <summary>
        /// Read from appSettings:StorageConnection; UploadFile's Azure branch parses
        /// Startup.StorageConnection, not this field.
        /// </summary>
        public readonly string StorageConnection;

        /// <summary>
        /// Captured once here, but UploadFile looks the value up again on every call.
        /// </summary>
        public readonly string UploadConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramDocumentMaster"/> class.
        /// </summary>
        /// <param name="strConnectionString">The string connection string.</param>
        /// <param name="httpContextAccessor">The HTTP context accessor.</param>
        /// <param name="Environment">The environment.</param>
        /// <param name="configuration">The configuration.</param>
        public ProgramDocumentMaster(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment Environment, IConfiguration configuration)
        {
            // If a configuration lookup throws, the error is logged and every field assigned after
            // that point stays null.
            try
            {
                _httpContextAccessor = httpContextAccessor;
                _strConnectionString = strConnectionString;
                _environment = Environment;
                _config = configuration;

                //Azure Settings

                StorageConnection = configuration["appSettings:StorageConnection"];
                //End Azure Settings
                DocumentPath = configuration["appSettings:DocumentPath"];


                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }



        /// <summary>
        /// Gets the program master data access.
        /// </summary>
        /// <value>The program master data access.</value>
        public ProgramMasterDA _programMasterDA
        {
            get
            {
                // A new instance on every access, so each document saved in the loop gets its own
                // data-access object.
                return new ProgramMasterDA(_strConnectionString, _environment, _config);
            }

        }


        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="programDocument">The program document.</param>
        /// <returns>System.Threading.Tasks.Task&lt;System.Int32&gt;.</returns>
        public async Task<int> UploadFile(string filePath, ProgramDocument programDocument)
        {
            // Only the exact empty string returns 3. A null path reaches Directory.GetFiles, which
            // throws before the try block.
            if (filePath != "")
            {
                // Lists top-level files only. This call is outside the try, so a missing folder
                // throws to the caller instead of returning 2.
                string[] files = Directory.GetFiles(filePath);
                var ConfigurationVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                try
                {
                    var path = "";

                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                    {
                        foreach (var file in files)
                        {
                            var fillLoc = file.ToString();
                            var fileName = Path.GetFileName(fillLoc);
                            var fileExt = Path.GetExtension(fillLoc).Replace(".", "");

                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                            {
                                // With OrgId 12, the final folder becomes
                                // WebRootPath/Content/12/WellnessProgramDocuments/.
                                path = _environment.WebRootPath + "/Content/";
                            }
                            else
                            {
                                path = DocumentPath + "/";
                            }

                            path += SecuritySession.UserProfile.OrgId.ToString();


                            // Both branches append "/", so the path always ends in a separator;
                            // the folder is created only when it is missing.
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                                path += "/";
                            }
                            else
                            {
                                path += "/";
                            }




                            path += "WellnessProgramDocuments";

                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                                path += "/";
                            }
                            else
                            {
                                path += "/";
                            }



                            // A file with the same name is kept as is, not overwritten, but a
                            // record pointing to it is still saved.
                            if (!File.Exists(path + fileName))
                            {
                                File.Copy(fillLoc, path + fileName);
                            }


                            int StorageType = ConfigurationVal == "Different Drive" ? 2 : 1;

                            // The same programDocument is reused for every file. Only FileName and
                            // FilePath change per iteration, so all other fields repeat on every
                            // saved row.
                            programDocument.FileName = fileName;
                            // Stores only the folder, with a trailing slash. The Azure branch
                            // instead stores the full blob path including the file name.
                            programDocument.FilePath = path;
                            
                            int result = await _programMasterDA.AddOrUpdateProgramDocuments(programDocument);
                        }

                    }
                    else if (ConfigurationVal == "Azure")
                    {
                        //Azure Start

                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);

                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");

                        
                       // Creates the fixed-name container on the first upload; later calls find it
                       // already present.
                       container.CreateIfNotExists();


                        foreach (var file in files)
                        {
                            var fileName = Path.GetFileName(file);
                            var fileExt = Path.GetExtension(file).Replace(".", "");
                            // For OrgId 12 and report.pdf this gives
                            // Content/12/WellnessProgramDocuments/report.pdf.
                            var filepath = "Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/WellnessProgramDocuments" + "/" + fileName;

                            // The file stays open only for the upload; FormFile wraps the whole
                            // stream with a null form name and the file's own name.
                            using (var stream = System.IO.File.Open(file, FileMode.Open))
                            {
                                var cFile = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));

                                await AzureStorageProvider.UploadFile(cFile, filepath);
                            }


                            programDocument.FileName = fileName;
                            programDocument.FilePath = filepath;
                           

                            int result = await _programMasterDA.AddOrUpdateProgramDocuments(programDocument);
                        }
                    }


                    // The staging folder is resolved against the current working directory and
                    // deleted recursively. A configuration value matching none of the branches
                    // skips storage entirely and still ends here returning 1.
                    if (Directory.Exists(Directory.GetCurrentDirectory() + "/" + filePath))
                        Directory.Delete(Directory.GetCurrentDirectory() + "/" + filePath, true);

                    return 1;
                }
                catch (Exception ex)
                {
                    // Files stored and recorded before the failure remain. The staging path is
                    // deleted as given, without the working-directory prefix, and the method
                    // returns 2.
                    Log.Error(ex.ToString());
                    if (Directory.Exists(filePath))
                        Directory.Delete(filePath, true);

                    return 2;
                }
            }
            else
            {
                return 3;
            }
        }
    }
}
