/*
 * Stores multipart file uploads under folders beneath the web content directory, picking the
 * folder and the file name from the user's current screen id and the session value UploadFor.
 * ProcessRequest and UploadProcessRequest each check the posted file's extension through the
 * Common helpers, then pick a destination through long if/else chains. Images are written through
 * GenerateImage, which falls back to GenerateImage_OriginalFormate; other files are copied byte
 * for byte, and the reply is plain text in the response body. UploadFor must already be in the
 * session before an upload, because this class reads it but never sets it. Results reach later
 * requests through the session keys FileName, ImagePath and FilePath.
 */
using System;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Options;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Security.AccessControl;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// IgnoreApi keeps these actions out of API description output. The route template maps each
    /// public action to CommonFileUpload/{ActionName}, because the [controller] token drops the
    /// Controller suffix. With no HTTP verb attribute on the actions, any method is accepted.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public class CommonFileUploadController : Controller
    {
        /// <summary>
        /// Connection settings for the caller's organization, chosen once in the constructor.
        /// clConnObj builds its database helper from this value, so every SQL call made in this
        /// request goes to that organization's database.
        /// </summary>
        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Source of the current HttpContext. Every action reads the form, the session and the
        /// response through this accessor.
        /// </summary>
        public IHttpContextAccessor httpContextAccessor;
        /// <summary>
        /// Host environment. Only UploadProcessRequest reads it, using WebRootPath as the base of
        /// its destinations. ProcessRequest and ProcessFileRequest build their paths from the
        /// process working directory instead.
        /// </summary>
        public IWebHostEnvironment Environment;
        /// <summary>
        /// Application configuration, handed to Common.GetConnectionStringByOrgId in the
        /// constructor to resolve the organization's connection string.
        /// </summary>
        public IConfiguration configuration { get; set; }
        /// <summary>
        /// ASP.NET Core creates a controller for each request, so the organization lookup below
        /// runs before every action. A failure here, such as a header that is not a number, stops
        /// the request before any upload code runs.
        /// </summary>
        public CommonFileUploadController(IHttpContextAccessor _httpContextAccessor, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IWebHostEnvironment _env, IConfiguration _configuration)
        {
            httpContextAccessor = _httpContextAccessor;
            Environment = _env;
            configuration = _configuration;
            // An OrgId request header decides the organization only when the session has no user
            // profile. Example: header "12" with no profile selects org 12, while a signed-in user
            // gets the profile's org even if a header is sent. The header must parse as an
            // integer, because int.Parse throws otherwise. With an empty header, the profile must
            // exist, because its OrgId is read.
            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
            }
        }

        /// <summary>
        /// Returns a new clConn on every read, built from strConnectionString, and nothing is
        /// cached. Each mention of clConnObj in one expression therefore works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Handles one upload post and writes plain text into the response rather than returning a
        /// result object. First it checks the first file's extension and makes sure the org folder
        /// exists. Next, the Excel block and then the document/image block choose a folder, a name
        /// and validFile. The validFile block then saves whatever is still unwritten, and a final
        /// success or failure message is appended. The employee photo branch returns early and
        /// skips that final message.
        /// </summary>
        public async Task ProcessRequest()
        {
            var context = httpContextAccessor.HttpContext;

            // Paths in this method start from the process working directory plus wwwroot/Content
            // and then gain the org id. For org 7 this gives <cwd>/wwwroot/Content/7/.
            string strPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/";
            // The first posted file drives the extension check and the default naming. The request
            // must be a form post carrying at least one file, because the indexer fails on an
            // empty collection. The data update log and employee photo branches later walk every
            // posted file.
            var postedFile = context.Request.Form.Files[0];

            string filename = postedFile.FileName;
            // Gets the extension without its dot and keeps its case, so "Report.XLSX" gives
            // "XLSX". A name with no extension gives an empty string, and the generated names then
            // end in a bare dot.
            string Extension = System.IO.Path.GetExtension(filename).Replace(".", "");
            // Common.ValidateDefaultExtension gates the whole method. A rejected name skips all
            // disk and database work, and the body gets only "Not a valid file".
            if (Common.ValidateDefaultExtension(filename))
            {
                // The default generated name is a prefix, then a timestamp, then the original
                // extension. The timestamp is two-digit month, two-digit day, four-digit year,
                // 12-hour hour, minutes, seconds, six fraction-of-second digits and the AM/PM
                // designator. A time of 2:05:09.000123 PM adds "020509000123PM" after the date
                // digits. Two uploads within the same microsecond get the same name, and
                // FileMode.Create then overwrites the first.
                filename = "File_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                // Creates the org folder the first time it is needed. Both arms leave strPath
                // ending in "<org>/", so later code can append a file name or a subfolder
                // directly.
                if (!(Directory.Exists(strPath + SecuritySession.UserProfile.OrgId)))
                {
                    Directory.CreateDirectory(strPath + SecuritySession.UserProfile.OrgId);
                    strPath = strPath + SecuritySession.UserProfile.OrgId + "/";
                }
                else
                    strPath = strPath + SecuritySession.UserProfile.OrgId + "/";


                // validFile records whether any branch below recognized the screen or upload kind.
                // It decides whether the validFile block saves anything and which of the two final
                // messages is written.
                bool validFile = false;
                if (SecuritySession.UserProfile != null)
                {
                    // Common.ValidateExcel is applied to the generated name, which carries the
                    // upload's extension, so it judges the original extension. Each listed screen
                    // id sets validFile and a screen-specific prefix. A screen that is not listed
                    // leaves validFile unchanged here.
                    if (Common.ValidateExcel(filename))
                    {
                        // The prefixes chosen in this chain are replaced in the validFile block
                        // when UploadFor is absent from the session. Only their extension survives
                        // into the final Examinationphoto_ name.
                        if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.GeneralExaminationUpdate)
                        {
                            validFile = true;
                            filename = "GeneralExaminationUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.TestUpdate)
                        {
                            validFile = true;
                            filename = "TestUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee)
                        {
                            validFile = true;
                            filename = "ImportEmployee_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployeementHistory)
                        {
                            validFile = true;
                            filename = "EmployeeHistory_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployeeDynamic)
                        {
                            validFile = true;
                            filename = "ImportEmployeeDynamic_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent)
                        {
                            validFile = true;
                            filename = "ImportDependent_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportBulkEmployee)
                        {
                            validFile = true;
                            filename = "ImportBulkEmployee_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAllLocationContract)
                        {
                            validFile = true;
                            filename = "ImportAllContractEmployees_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                        {
                            validFile = true;
                            filename = "ImportStockItem_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                        {
                            validFile = true;
                            filename = "ImportNew_StockItem_Import_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate)
                        {
                            validFile = true;
                            filename = "ImportStockItemRestrictive_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate)
                        {
                            validFile = true;
                            filename = "ImportTestUpdateExaminationAll_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation)
                        {
                            validFile = true;
                            filename = "ImportLocation_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers)
                        {
                            validFile = true;
                            filename = "ImportUsers_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset)
                        {
                            validFile = true;
                            filename = "ImportAssets_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid)
                        {
                            validFile = true;
                            filename = "ImportFirstAid_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster)
                        {
                            validFile = true;
                            filename = "ImportMasterData_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate)
                        {
                            validFile = true;
                            filename = "EmployeeDataUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.VitalBulkUpdate)
                        {
                            validFile = true;
                            filename = "VitalBulkUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreeze)
                        {
                            validFile = true;
                            filename = "PeriodicFreeze_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate)
                        {
                            validFile = true;
                            filename = "PulmonaryUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.AudiometryUpdate)
                        {
                            validFile = true;
                            filename = "AudiometryUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportCanteen)
                        {
                            validFile = true;
                            filename = "ImportCenteen_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportPantry)
                        {
                            validFile = true;
                            filename = "ImportPantry_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.DiagnosisUpdate)
                        {
                            validFile = true;
                            filename = "DiagnosisUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20455)
                        {
                            validFile = true;
                            filename = "SendMobileNotification_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportHospital)
                        {
                            validFile = true;
                            filename = "ImportHospital_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.ImportPreJOIN)
                        {
                            validFile = true;
                            filename = "ImportPreJOIN_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemDynamic)
                        {
                            validFile = true;
                            filename = "ImportStockItemDynamic_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New || SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New_With_copy)
                        {
                            // Either of the two screen ids in this condition selects this arm. The
                            // stock arms from here on add a subfolder under the org folder and
                            // create it the first time it is needed. The default save in the
                            // validFile block then writes into that subfolder.
                            validFile = true;
                            // This subfolder is placed under the org folder. The trailing slash
                            // added on both arms lets the file name be appended directly.
                            strPath = strPath + "/TempStockInword_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockInward_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockInword";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockInwardBulk_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockIssue_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockIssueNew_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.UpdateWac)
                        {
                            // The WAC update screen writes into the same TempStockIssue_New
                            // subfolder as the StockIssue_New screen; only the file prefix tells
                            // their files apart.
                            validFile = true;
                            strPath = strPath + "/TempStockIssue_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "WacUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockTransfer_New)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockTranfer_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockTranferNew_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockAdjustment";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockAdjustment_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }

                    }
                    // This second classification runs after the Excel block whether or not that
                    // block matched. Common.ValidateExtension is checked on the same generated
                    // name, and the session value UploadFor selects further destinations.
                    if (Common.ValidateExtension(filename))
                    {
                        // Version update documents go to a DocumentManagement subfolder with a
                        // bare timestamp name. When UploadFor is absent, the validFile block later
                        // renames the file with the Examinationphoto_ prefix and saves it into
                        // that subfolder.
                        if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.DocumentManagement.VersionUpdateLog)
                        {
                            validFile = true;
                            strPath = strPath + "/DocumentManagement";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.Other.HealthCounselling)
                        {
                            // Health counselling only sets validFile and a name. When UploadFor is
                            // absent, the file is written by the validFile block into the org
                            // folder.
                            validFile = true;
                            filename = "HealthCounselling_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.DocumentManagement.DataUpdateLog) // Document Management
                        {
                            // Data update logs take every posted file, not just the first. The
                            // files go into a new five-character folder from RandomString, placed
                            // under the DocumentManagement subfolder. If a folder with that random
                            // name already exists, it is reused.
                            validFile = true;
                            var len = context.Request.Form.Files.Count;
                            strPath = strPath + "/DocumentManagement";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";

                            // The random folder keeps one batch of data update files apart from
                            // the next. The validFile block later stores this folder's path in
                            // session as FilePath.
                            var r1 = RandomString();
                            strPath = strPath + r1;
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";

                            // Each file gets a timestamped DocumentManagement_ name with its own
                            // lower-cased extension. Files ending in .jpg, .png or .jpeg go
                            // through GenerateImage, and every other type is copied byte for byte.
                            // The validFile block later copies the same images again under
                            // DataUpdate_ names into this folder.
                            for (int i = 0; i < len; i++)
                            {
                                postedFile = context.Request.Form.Files[i];
                                filename = postedFile.FileName;
                                string Extensions = System.IO.Path.GetExtension(filename).ToLower();

                                Stream mystream = postedFile.OpenReadStream();
                                // The name keeps the dot from GetExtension, so "scan.PNG" becomes
                                // DocumentManagement_<timestamp>.png. Two files handled within the
                                // same timestamp tick map to one target file.
                                string targetFile = strPath + "DocumentManagement_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Extensions.ToString();

                                if (Extensions == ".jpg" || Extensions == ".png" || Extensions == ".jpeg")
                                {
                                    GenerateImage(mystream, targetFile);
                                    {
                                        // The status code can only be set before the response
                                        // starts. After the first image's message is written,
                                        // later iterations skip the assignment, and each further
                                        // image appends another copy of the success text.
                                        if (!context.Response.HasStarted)
                                            context.Response.StatusCode = 200;
                                        await context.Response.WriteAsync("File Upload Successfull");
                                    }
                                }
                                else
                                {
                                    // Non-image files are streamed straight to disk.
                                    // FileMode.Create replaces any existing file with that name.
                                    using (var stream = new FileStream(targetFile, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                        {
                            // In the employee photo branch, UploadFor selects one of three
                            // TempEmployee folders for photos, signatures or certificates. This
                            // branch returns on every path, so the validFile block and the final
                            // message never run once the extension check has passed for this
                            // screen.
                            validFile = true;
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                // The path is given relative to the working directory. For org 7
                                // it reads /wwwroot/Content/7/TempEmployeePhotos and becomes
                                // absolute only where the working directory is put in front of it.
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeePhotos";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeSign";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeecertificate")
                            {
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeecertificate";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }

                            // Every posted file is processed. targetFile and the flag carry the
                            // loop's results out to the reply below.
                            var len = context.Request.Form.Files.Count;
                            int finalValueJPGorPNG = 0;
                            string targetFile = "";
                            for (int i = 0; i < len; i++)
                            {

                                postedFile = context.Request.Form.Files[i];
                                filename = postedFile.FileName;
                                string fileext = (System.IO.Path.GetExtension(filename).ToLower());
                                string FileName = Path.GetFileNameWithoutExtension(filename);

                                // The file name without its extension may contain only letters,
                                // digits, whitespace and . ? , ' ; : ! -. For example, "John
                                // Doe-01" passes and "photo(1)" fails. On failure the session
                                // ImagePath is cleared, status 201 and a message are sent, and the
                                // method stops; files saved by earlier iterations stay on disk.
                                if (!Regex.IsMatch(FileName, @"^[a-zA-Z0-9\s.\?\,\'\;\:\!\-]+$"))
                                {
                                    context.Session.SetString("ImagePath", "");
                                    context.Response.StatusCode = 201;
                                    await context.Response.WriteAsync("File Name Should not Contain Special Characters");
                                    return;
                                }


                                // Removes an earlier .jpg or .png with the same name, so a
                                // re-upload in the other format does not leave two pictures for
                                // one person. File.Delete does nothing when the file is absent.
                                if (System.IO.File.Exists(strPath + "/" + FileName + ".jpg") || System.IO.File.Exists(strPath + "/" + FileName + ".png"))
                                {
                                    System.IO.File.Delete(strPath + "/" + FileName + ".jpg");
                                    System.IO.File.Delete(strPath + "/" + FileName + ".png");
                                }

                                // Position is reset to the start, because the image decoder reads
                                // from the stream's current position.
                                Stream mystream = postedFile.OpenReadStream();
                                mystream.Position = 0;

                                // The saved name keeps the client's name and lower-cases the
                                // extension. For example, "E1023.PNG" is stored as E1023.png in
                                // the chosen folder, so a later upload with the same name replaces
                                // it.
                                targetFile = Directory.GetCurrentDirectory() + strPath + "/" + FileName + fileext.ToString();
                                // Certificates are copied exactly as sent. Photos and signatures
                                // are re-encoded through GenerateImage and set the flag that
                                // triggers the success reply.
                                if (context.Session.GetString("UploadFor") != "TempEmployeecertificate")
                                {
                                    GenerateImage(mystream, targetFile);
                                    finalValueJPGorPNG = 1;
                                }
                                else
                                {
                                    using (var stream = new FileStream(targetFile, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }

                            // The reply and ImagePath are produced only when at least one file
                            // went through GenerateImage. ImagePath then holds the absolute path
                            // of the last file. A batch made only of certificates writes no body
                            // at all.
                            if (finalValueJPGorPNG == 1)
                            {
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync("File Upload Successfully");
                                context.Session.SetString("ImagePath", targetFile);
                            }
                            return;
                        }

                        // The login background goes to the fixed folder
                        // ContentTemplates/Brand/login under wwwroot, which every organization
                        // shares. The file name is always LoginBG.jpg, whatever format was
                        // uploaded. GenerateImage saves in the decoded image's own format, so a
                        // PNG upload stays PNG data under the .jpg name.
                        if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                        {
                            validFile = true;
                            strPath = "/wwwroot/ContentTemplates/Brand/login";
                            if (!Directory.Exists(strPath))
                                Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            filename = "LoginBG.jpg";
                            Stream mystream = postedFile.OpenReadStream();
                            mystream.Position = 0;
                            string targetFile = Directory.GetCurrentDirectory() + strPath + "/" + filename;
                            // The previous image is deleted before the new one is written.
                            // ImagePath then records the absolute path for the next request.
                            if (System.IO.File.Exists(targetFile))
                            {
                                System.IO.File.Delete(targetFile);
                            }

                            GenerateImage(mystream, targetFile);
                            context.Response.StatusCode = 200;
                            await context.Response.WriteAsync("File Upload Successfull");
                            context.Session.SetString("ImagePath", targetFile);
                        }
                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                        {
                            // The organization logo follows the same steps as the login
                            // background, using the fixed name OrgLogo.jpg in the same shared
                            // folder.
                            validFile = true;
                            strPath = "/wwwroot/ContentTemplates/Brand/login";
                            if (!Directory.Exists(strPath))
                                Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            filename = "OrgLogo.jpg";
                            Stream mystream = postedFile.OpenReadStream();
                            mystream.Position = 0;
                            string targetFile = Directory.GetCurrentDirectory() + strPath + "/" + filename;
                            if (System.IO.File.Exists(targetFile))
                            {
                                System.IO.File.Delete(targetFile);
                            }

                            GenerateImage(mystream, targetFile);
                            context.Response.StatusCode = 200;
                            await context.Response.WriteAsync("File Upload Successfull");
                            context.Session.SetString("ImagePath", targetFile);
                        }


                        // Examination documents are stored under
                        // HistoryData/<MainTypeName>/<SetupId>/<ParticipantCode> in the org
                        // folder. The path is built one level at a time, and each level is created
                        // the first time it is needed.
                        if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                        {
                            validFile = true;
                            if (!Directory.Exists(strPath + "/HistoryData"))
                            {
                                Directory.CreateDirectory(strPath + "/HistoryData");
                                strPath = strPath + "/HistoryData";
                            }
                            else
                                strPath = strPath + "/HistoryData";

                            // MainTypeName, SetupId and ParticipantCode are read from the
                            // examination session and used unchanged as folder names.
                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName);
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName;
                            }
                            else
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName;

                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.SetupId))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.SetupId);
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.SetupId;
                            }
                            else
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.SetupId;

                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.ParticipantCode))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.ParticipantCode);
                            }
                            // From here on strPath is relative to the web root. For example, org
                            // 7, MainTypeName "Periodic", SetupId 12 and ParticipantCode "P001"
                            // give /Content/7/HistoryData/Periodic/12/P001/. The write below puts
                            // <cwd>/wwwroot in front of it.
                            strPath = "/Content/" + SecuritySession.UserProfile.OrgId + "/HistoryData/" + ExaminationSession.ExaminationDetail.MainTypeName + "/" + ExaminationSession.ExaminationDetail.SetupId + "/" + ExaminationSession.ExaminationDetail.ParticipantCode + "/";
                            string Extensions = System.IO.Path.GetExtension(filename).ToLower();

                            // The stored name is Examinationdoc_ plus the timestamp plus the
                            // lower-cased extension of the generated name.
                            filename = "Examinationdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Extensions.ToString();
                            // Registers the document through the stored procedure
                            // prc_saveHistoryDatas before the file is written. It passes the main
                            // type id, the setup id, the participant source id and the new name.
                            // If the file write below fails, the database row already exists
                            // without its file. Each read of clConnObj builds its own clConn.
                            clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas",
                                   clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, ExaminationSession.ExaminationDetail.MainTypeId.ToString()),
                                   clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, ExaminationSession.ExaminationDetail.SetupId.ToString()),
                                   clConnObj.GetSqlParam("@empid", System.Data.SqlDbType.BigInt, ExaminationSession.ExaminationDetail.ParticipantSourceId.ToString()),
                                   clConnObj.GetSqlParam("@name", System.Data.SqlDbType.VarChar, filename));
                            // Saving the name as FileName in session lets a follow-up request find
                            // the stored document.
                            context.Session.SetString("FileName", filename);



                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + "/wwwroot" + strPath + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                    }
                    // The saving phase covers branches that set validFile but left the file
                    // unwritten. Which arm runs depends on the screen id and on whether UploadFor
                    // is set.
                    if (validFile)
                    {

                        // The default save applies only when UploadFor is absent and the screen is
                        // neither employee photo nor data update log. Only the extension of the
                        // earlier generated name survives. The file is written as
                        // Examinationphoto_<timestamp><ext> into strPath, which by now is the org
                        // folder or the subfolder chosen above. FileName in session carries the
                        // name to the next request.
                        if (SecuritySession.UserProfile.CurrentScreenId != (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto && context.Session.GetString("UploadFor") == null && SecuritySession.UserProfile.CurrentScreenId != (int)SupportScreenId.DocumentManagement.DataUpdateLog)
                        {
                            string fileExtension = System.IO.Path.GetExtension(filename).ToLower();
                            filename = "Examinationphoto_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + fileExtension.ToString();
                            context.Session.SetString("FileName", filename);
                            using (var stream = new FileStream(strPath + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.DocumentManagement.DataUpdateLog)      // Document Management
                        {
                            // Copies each .jpg, .png or .jpeg again, this time raw and under a
                            // DataUpdate_<timestamp> name, into the random folder created earlier.
                            // Other types were already written in the first pass. FilePath in
                            // session then holds that folder's absolute path.
                            var len = context.Request.Form.Files.Count;

                            for (int i = 0; i < len; i++)
                            {
                                string Extension1 = context.Request.Form.Files[i].FileName;
                                string docExtension = (System.IO.Path.GetExtension(Extension1).ToLower());

                                postedFile = context.Request.Form.Files[i];
                                Extension1 = "DataUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + docExtension.ToString();
                                if (docExtension == ".jpg" || docExtension == ".png" || docExtension == ".jpeg")
                                {
                                    using (var stream = new FileStream(strPath + Extension1, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }

                            context.Session.SetString("FilePath", strPath);
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                        {
                            var len = context.Request.Form.Files.Count;
                            for (int i = 0; i < len; i++)
                            {
                                string fileext = System.IO.Path.GetExtension(postedFile.FileName).ToLower();
                                postedFile = context.Request.Form.Files[i];
                                filename = "File_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + fileext.ToString();
                                using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                            }
                        }

                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                        {
                            // Writes the raw upload to the same LoginBG.jpg path the branch above
                            // wrote through GenerateImage. The file left on disk therefore holds
                            // the bytes exactly as posted.
                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                        {
                            // Same step as the login background arm, applied to OrgLogo.jpg in the
                            // shared brand folder.
                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                    }
                }
                else
                {
                    await context.Response.WriteAsync("Session not created yet");
                }
                // Text accumulates in the response body, so this message follows anything earlier
                // branches already wrote, such as per-image success lines.
                if (validFile)
                {
                    await context.Response.WriteAsync("File Upload Successfull");
                }
                else
                {
                    await context.Response.WriteAsync("Not a valid file");
                }
            }
            else
            {
                // Reached when Common.ValidateDefaultExtension rejected the name; nothing is
                // stored.
                await context.Response.WriteAsync("Not a valid file");
            }
        }
        /// <summary>
        /// Stores the first posted file in the shared Content/SFiles folder as
        /// SignalrFile&lt;timestamp&gt;.&lt;ext&gt;. It returns that name as JSON and also keeps it
        /// in session as FileName. When there is no profile or the extension fails
        /// Common.ValidateDefaultExtension, nothing is written and the returned value is the
        /// client's original file name.
        /// </summary>
        public JsonResult ProcessFileRequest()
        {
            var context = httpContextAccessor.HttpContext;

            string strPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/SFiles/";
            var postedFile = context.Request.Form.Files[0];
            string filename = postedFile.FileName;
            string Extension = System.IO.Path.GetExtension(filename).Replace(".", "");

            // The shared folder is created even when the upload is then rejected.
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            if (SecuritySession.UserProfile != null && Common.ValidateDefaultExtension(filename))
            {
                filename = "SignalrFile" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                context.Session.SetString("FileName", filename);
                using (var fileStreams = new FileStream(strPath + filename, FileMode.Create))
                {
                    // Copies synchronously. FileMode.Create replaces a file that already has the
                    // same timestamped name.
                    postedFile.CopyTo(fileStreams);
                }
            }
            return new JsonResult(new ad<string>(filename));
        }

        /// <summary>
        /// Re-encodes an uploaded image to targetPath. It decodes the image, builds a bitmap from
        /// the same stream, sets high-quality drawing options, and saves in the decoded image's
        /// original format (RawFormat), so the target's extension does not change the format.
        /// Callers reset the stream to position 0 first. Any exception falls back to
        /// GenerateImage_OriginalFormate with the same stream and target; a failure there is logged
        /// and rethrown to the caller.
        /// </summary>
        public void GenerateImage(Stream sourcePath, string targetPath)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(sourcePath))
                {
                    System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(sourcePath);
                    System.Drawing.Graphics Graphic = System.Drawing.Graphics.FromImage(objBitmap);

                    Graphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    Graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    Graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                    Graphic.DrawImage(image, new System.Drawing.Rectangle());
                    objBitmap.Save(targetPath, image.RawFormat);
                }
            }
            catch
            {
                GenerateImage_OriginalFormate(sourcePath, targetPath);
            }
        }

        /// <summary>
        /// Fallback that decodes the stream again and saves the image unchanged in its original
        /// format. Errors are logged through Serilog and rethrown. ProcessRequest lets them
        /// propagate, and UploadProcessRequest catches and logs them again.
        /// </summary>
        public void GenerateImage_OriginalFormate(Stream sourcePath, string targetPath)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(sourcePath))
                {
                    image.Save(targetPath, image.RawFormat);
                }
            }
            catch (Exception Excep)
            {
                Log.Error(Excep.ToString());
                throw;
            }

        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Second upload entry point, which stores only the first posted file under the web root
        /// and replies with the saved path. The screen id comes from the ASPSESSID query value when
        /// present, otherwise from the session profile's CurrentScreenId. Each source has its own
        /// copy of the destination, acceptance and naming rules. Any exception is logged and not
        /// passed on.
        /// </summary>
        public async System.Threading.Tasks.Task UploadProcessRequest()
        {
            var context = httpContextAccessor.HttpContext;
            // Replies are plain text: an absolute server path for images, a path relative to the
            // web root for other files, or a short message.
            context.Response.ContentType = "text/plain";
            // Takes the ASPSESSID query value and keeps the part before the first '?', so
            // "abc,2051?t=1" becomes "abc,2051". A missing value becomes an empty string, which
            // routes the request to the profile-driven branch.
            var RWhole = context.Request.Query["ASPSESSID"].ToString() == null || context.Request.Query["ASPSESSID"].ToString() == "" ? "" : context.Request.Query["ASPSESSID"].ToString();
            string type = RWhole;
            if (type != null && type != "")
                type = (type != null && type != "") ? type.Split('?')[0] : "";
            else
                type = "";
            try
            {
                string tempPath = "";
                List<string> validExtensions = new List<string>();
                validExtensions.Add(".bmp");
                validExtensions.Add(".gif");
                validExtensions.Add(".jpeg");
                validExtensions.Add(".jpg");
                validExtensions.Add(".png");
                validExtensions.Add(".pdf");
                validExtensions.Add(".pptx");
                validExtensions.Add(".ppt");
                validExtensions.Add(".xlsx");
                validExtensions.Add(".xls");
                validExtensions.Add(".docx");
                validExtensions.Add(".doc");
                validExtensions.Add(".txt");
                validExtensions.Add(".csv");

                // Only the first file is handled. An empty file list throws here, and the catch at
                // the end logs it.
                var postedFile = context.Request.Form.Files[0];

                // A name rejected by Common.ValidateDefaultExtension leaves the response empty. So
                // does a query value that arrives without a session profile, because neither
                // branch below then runs.
                if (Common.ValidateDefaultExtension(postedFile.FileName))
                {
                    if (type != "" && SecuritySession.UserProfile != null)
                    {
                        // UserType holds the organization id from the profile. The screen id is
                        // the second comma-separated field of the query value, so "abc,2051" gives
                        // 2051. A value without a comma, or with a non-numeric second field,
                        // throws and is only logged.
                        var UserType = SecuritySession.UserProfile.OrgId;
                        var UserScreenId = int.Parse(type.Split(',')[1]);

                        // Service results go to a folder for each test, named from UploadFor; for
                        // example, "Blood Group" maps to /Content/<org>/BloodGroup. An UploadFor
                        // value that is not listed leaves tempPath empty, so myPath is the web
                        // root itself.
                        if (UserScreenId == (int)ClinicalInformationScreenId.Examination.ServiceResult)
                        {
                            if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                            {
                                // For EmployeeDocs, the participant source id from the examination
                                // session adds one more folder level.
                                tempPath = "/Content/" + UserType + "/EmployeeDocs/" + ExaminationSession.ExaminationDetail.ParticipantSourceId;
                            }
                            else if (context.Session.GetString("UploadFor") == "Acuity")
                            {
                                tempPath = "/Content/" + UserType + "/Acuity";
                            }
                            else if (context.Session.GetString("UploadFor") == "Angiography")
                            {
                                tempPath = "/Content/" + UserType + "/Angiography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Blood Group")
                            {
                                tempPath = "/Content/" + UserType + "/BloodGroup";
                            }
                            else if (context.Session.GetString("UploadFor") == "CBC")
                            {
                                tempPath = "/Content/" + UserType + "/CBC";
                            }
                            else if (context.Session.GetString("UploadFor") == "Collagen Profile")
                            {
                                tempPath = "/Content/" + UserType + "/CollagenProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Color Vision")
                            {
                                tempPath = "/Content/" + UserType + "/ColorVision";
                            }
                            else if (context.Session.GetString("UploadFor") == "Depth Perception")
                            {
                                tempPath = "/Content/" + UserType + "/DepthPerception";
                            }
                            else if (context.Session.GetString("UploadFor") == "Diabetic Profile")
                            {
                                tempPath = "/Content/" + UserType + "/DiabeticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "ECG")
                            {
                                tempPath = "/Content/" + UserType + "/ECG";
                            }
                            else if (context.Session.GetString("UploadFor") == "Echo")
                            {
                                tempPath = "/Content/" + UserType + "/Echo";
                            }
                            else if (context.Session.GetString("UploadFor") == "ESR")
                            {
                                tempPath = "/Content/" + UserType + "/ESR";
                            }
                            else if (context.Session.GetString("UploadFor") == "Fundus")
                            {
                                tempPath = "/Content/" + UserType + "/Fundus";
                            }
                            else if (context.Session.GetString("UploadFor") == "Hepatic Profile")
                            {
                                tempPath = "/Content/" + UserType + "/HepaticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "HIV")
                            {
                                tempPath = "/Content/" + UserType + "/HIV";
                            }
                            else if (context.Session.GetString("UploadFor") == "Lipid Profile")
                            {
                                tempPath = "/Content/" + UserType + "/LipidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Mammography")
                            {
                                tempPath = "/Content/" + UserType + "/Mammography";
                            }
                            else if (context.Session.GetString("UploadFor") == "PSA")
                            {
                                tempPath = "/Content/" + UserType + "/PSA";
                            }
                            else if (context.Session.GetString("UploadFor") == "Renal Profile")
                            {
                                tempPath = "/Content/" + UserType + "/RenalProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Sonography")
                            {
                                tempPath = "/Content/" + UserType + "/Sonography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Stool Test")
                            {
                                tempPath = "/Content/" + UserType + "/StoolTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "Thyroid Profile")
                            {
                                tempPath = "/Content/" + UserType + "/ThyroidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "TMT")
                            {
                                tempPath = "/Content/" + UserType + "/TMT";
                            }
                            else if (context.Session.GetString("UploadFor") == "Urine Test")
                            {
                                tempPath = "/Content/" + UserType + "/UrineTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "VDRL")
                            {
                                tempPath = "/Content/" + UserType + "/VDRL";
                            }
                            else if (context.Session.GetString("UploadFor") == "Widal")
                            {
                                tempPath = "/Content/" + UserType + "/Widal";
                            }
                            else if (context.Session.GetString("UploadFor") == "X-Ray")
                            {
                                tempPath = "/Content/" + UserType + "/XRay";
                            }
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee)
                        {
                            // Most import screens from here on use the org folder itself. The
                            // others name a subfolder under it, such as ImportData, Circular or a
                            // Temp stock folder.
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreeze)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate)
                        {
                            tempPath = "/Content/" + UserType + "/TempEmployeeDataUpdate";
                        }
                        else if (UserScreenId == (int)CommunicationScreenId.Communication.Circular)
                        {
                            tempPath = "/Content/" + UserType + "/Circular";
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Security.UploadOrganizationPhoto)
                        {
                            // In this query-driven branch, organization photos go to
                            // /Content/<org>/Other. The profile-driven branch sends them to the
                            // shared brand folder instead.
                            tempPath = "/Content/" + UserType + "/Other";
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                        {
                            // Only photos and signatures have a folder here. Any other UploadFor
                            // value leaves tempPath empty.
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                tempPath = "/Content/" + UserType + "/TempEmployeePhotos";
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                tempPath = "/Content/" + UserType + "/TempEmployeeSign";
                            }
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster)
                        {
                            tempPath = "/Content/" + UserType + "/ImportData";
                        }
                        else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInword/";
                        }
                        else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInword_New/";
                        }
                        else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInssue_New/";
                        }
                        else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockAdjustment/";
                        }

                        // myPath is the absolute folder, for example WebRootPath +
                        // "/Content/7/CBC". tempPath stays relative to the web root and is used
                        // for the reply and the session.
                        string myPath = Environment.WebRootPath + tempPath;

                        // GetFileName keeps only the part of the client-supplied name after its
                        // last directory separator.
                        string filename = System.IO.Path.GetFileName(postedFile.FileName);
                        string Extension = System.IO.Path.GetExtension(filename);
                        string renamefile = string.Empty;
                        decimal fileSize = postedFile.Length / (1024 * 1024);
                        // Checks each screen and extension pair, comparing extensions
                        // case-insensitively. Most import screens accept only .xls.
                        // SendAlertOthers, EmployeeDataUpdate and ImportExaminationAll also accept
                        // .xlsx, and employee photos accept .png or .jpg. ServiceResult,
                        // ImportTestUpdate, Circular, UploadOrganizationPhoto and ImportLocation
                        // accept any extension that passed the default check. A pair that is not
                        // accepted gets "session not created".
                        if (UserScreenId == (int)ClinicalInformationScreenId.Examination.ServiceResult || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers && Extension.ToLower() == ".xls") || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent && Extension.ToLower() == ".xls") || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination && Extension.ToLower() == ".xls") || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward && Extension.ToLower() == ".xls") || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate && Extension.ToLower() == ".xls")
                            || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate || (UserScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreeze && Extension.ToLower() == ".xls") || (UserScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || UserScreenId == (int)CommunicationScreenId.Communication.Circular || UserScreenId == (int)BaseframeworkScreenId.Security.UploadOrganizationPhoto
                            || (UserScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto && (Extension.ToLower() == ".png" || Extension.ToLower() == ".jpg"))
                            || (UserScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk && Extension.ToLower() == ".xls") || (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New && Extension.ToLower() == ".xls") || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation
                            || (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment && Extension.ToLower() == ".xls")
                            || (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            )
                        {
                            // A newly created folder grants the process's current Windows identity
                            // full control, inherited by its files and subfolders. A folder that
                            // already exists keeps its permissions. These access-control calls are
                            // Windows-only APIs.
                            if (!Directory.Exists(myPath))
                            {
                                Directory.CreateDirectory(myPath);
                                DirectoryInfo dInfo = new DirectoryInfo(myPath);
                                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                                dSecurity.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                                dInfo.SetAccessControl(dSecurity);

                            }
                            // Image extensions go through GenerateImage. That includes .jpeg and
                            // .gif, which reach this point only on screens whose acceptance rule
                            // sets no extension limit.
                            if (Extension.ToLower() == ".jpg" || Extension.ToLower() == ".jpeg" || Extension.ToLower() == ".png" || Extension.ToLower() == ".gif")
                            {
                                // LoginBG and OrgLogo keep the uploaded extension on their fixed
                                // base name, so a PNG upload becomes LoginBG.png in the screen's
                                // folder.
                                if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                                {
                                    renamefile = "LoginBG" + System.IO.Path.GetExtension(filename);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    // The reply carries the absolute server path, while ImagePath
                                    // stores the path relative to the web root.
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);

                                }
                                else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                                {
                                    renamefile = "OrgLogo" + System.IO.Path.GetExtension(filename);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                                }
                                else
                                {
                                    // For employee photos, an existing .jpg or .png with the same
                                    // name is removed first, so only the new upload remains under
                                    // that name.
                                    if (UserScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                                    {
                                        string FileName = System.IO.Path.GetFileNameWithoutExtension(filename);

                                        if (System.IO.File.Exists(myPath + "/" + FileName + ".jpg") || System.IO.File.Exists(myPath + "/" + FileName + ".png"))
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                            System.IO.File.Delete(myPath + "/" + FileName + ".png");
                                        }
                                        else
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                        }
                                    }

                                    // Other images keep the client's file name, so a later upload
                                    // with the same name replaces them.
                                    renamefile = filename;
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                                }
                            }
                            else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid
                                || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate
                                || UserScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers || UserScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate || UserScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster || UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk || UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New
                                || UserScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation || UserScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment || UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll)
                            {

                                // Import templates are saved under a fixed name for each screen,
                                // so each upload replaces the previous one in that folder;
                                // ImportExaminationAll alone adds a timestamp and keeps earlier
                                // files. The first five checks are separate ifs and the rest form
                                // else-if chains. Each screen in the enclosing condition has an
                                // arm that names it.
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee)
                                {
                                    renamefile = "Import_Employees" + Extension;
                                }
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent)
                                {
                                    renamefile = "Import_Dependent_Template" + Extension;
                                }
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers)
                                {
                                    renamefile = "User" + Extension;
                                }
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset)
                                {
                                    renamefile = "Assetimport" + Extension;
                                }
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid)
                                {
                                    renamefile = "ImportFirstAidMaster" + Extension;
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination)
                                {
                                    renamefile = "ImportAudiometryData.xls";
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                                {
                                    renamefile = "StockItems" + Extension;
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                                {
                                    renamefile = "New_StockItem_Import" + Extension;
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate)
                                {
                                    renamefile = "StockItemsForResticate" + Extension;
                                }
                                else if (UserScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate)
                                {
                                    renamefile = "EmployeeDataUpdate_Import_Template.xls";
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate)
                                {
                                    // ImportTestUpdate deletes the previous TestUpdate file with
                                    // the same extension before writing the new one.
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate" + Extension))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate" + Extension);
                                    }
                                    renamefile = "TestUpdate" + Extension;
                                }
                                else if (UserScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers)
                                {
                                    renamefile = "Send_Alert_Template.xls";
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster)
                                {
                                    renamefile = "Master_data.xls";
                                }
                                else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk)
                                {
                                    renamefile = "StockInword.xls";
                                }
                                else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New)
                                {
                                    renamefile = "StockInword_New.xls";
                                }
                                else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New)
                                {
                                    renamefile = "StockIssue_New.xls";
                                }
                                if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation)
                                {
                                    renamefile = "Location" + Extension;
                                }
                                else if (UserScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment)
                                {
                                    renamefile = "StockAdjustment.xls";
                                }
                                else if (UserScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll)
                                {
                                    // Timestamped so every examination import is kept. The
                                    // extension comes from the client's file name.
                                    renamefile = "ImportExamination_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                // FileMode.Create truncates any existing file, which is how the
                                // fixed names replace older uploads.
                                using (var stream = new FileStream(myPath + "/" + renamefile, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                                context.Response.StatusCode = 200;
                                // The reply and the session both hold the path relative to the web
                                // root, for example /Content/7/ImportData/Master_data.xls for
                                // ImportMaster in org 7.
                                await context.Response.WriteAsync(tempPath + "/" + renamefile);
                                context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                            }
                            else
                            {
                                // Any other accepted upload is stored under the client's own file
                                // name, for example a service-result document or circular that is
                                // not an image, or a PeriodicFreeze workbook.
                                using (var stream = new FileStream(myPath + "/" + filename, FileMode.Create))
                                {
                                    postedFile.CopyTo(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + filename);
                                context.Session.SetString("ImagePath", tempPath + "/" + filename);
                            }
                        }
                        else
                        {
                            // Written when the screen and extension pair fails the acceptance
                            // rule; nothing is stored.
                            await context.Response.WriteAsync("session not created");
                        }
                    }
                    else if (SecuritySession.UserProfile != null)
                    {
                        // The profile-driven branch runs when the request carries no ASPSESSID
                        // value. It follows the same steps as the query branch but reads
                        // CurrentScreenId. It also handles screens that only this branch knows:
                        // general examination, vital, test, pulmonary and audiometry updates,
                        // health counselling, and the two OCR screens.
                        if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.ServiceResult)
                        {
                            if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                            {
                                // The participant source id again forms the last folder level for
                                // EmployeeDocs.
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/EmployeeDocs/" + ExaminationSession.ExaminationDetail.ParticipantSourceId.ToString();
                            }
                            else if (context.Session.GetString("UploadFor") == "Acuity")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Acuity";
                            }
                            else if (context.Session.GetString("UploadFor") == "Angiography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Angiography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Blood Group")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/BloodGroup";
                            }
                            else if (context.Session.GetString("UploadFor") == "CBC")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/CBC";
                            }
                            else if (context.Session.GetString("UploadFor") == "Collagen Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/CollagenProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Color Vision")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ColorVision";
                            }
                            else if (context.Session.GetString("UploadFor") == "Depth Perception")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DepthPerception";
                            }
                            else if (context.Session.GetString("UploadFor") == "Diabetic Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiabeticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "ECG")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ECG";
                            }
                            else if (context.Session.GetString("UploadFor") == "Echo")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Echo";
                            }
                            else if (context.Session.GetString("UploadFor") == "ESR")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ESR";
                            }
                            else if (context.Session.GetString("UploadFor") == "Fundus")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Fundus";
                            }
                            else if (context.Session.GetString("UploadFor") == "Hepatic Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/HepaticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "HIV")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/HIV";
                            }
                            else if (context.Session.GetString("UploadFor") == "Lipid Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/LipidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Mammography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Mammography";
                            }
                            else if (context.Session.GetString("UploadFor") == "PSA")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/PSA";
                            }
                            else if (context.Session.GetString("UploadFor") == "Renal Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/RenalProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Sonography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Sonography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Stool Test")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/StoolTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "Thyroid Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ThyroidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "TMT")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TMT";
                            }
                            else if (context.Session.GetString("UploadFor") == "Urine Test")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/UrineTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "VDRL")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/VDRL";
                            }
                            else if (context.Session.GetString("UploadFor") == "Widal")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Widal";
                            }
                            else if (context.Session.GetString("UploadFor") == "X-Ray")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/XRay";
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreeze)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeDataUpdate";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.GeneralExaminationUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.VitalBulkUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.Other.HealthCounselling)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.TestUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.AudiometryUpdate)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)CommunicationScreenId.Communication.Circular)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Circular";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Security.UploadOrganizationPhoto)
                        {
                            // Here organization photos go to the shared brand folder under the web
                            // root rather than to an org folder.
                            tempPath = "/ContentTemplates/Brand/login";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                        {
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeePhotos";
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeSign";
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ImportData";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockInword/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockInword_New/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockIssue_New/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockAdjustment/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRReader)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRNew)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }

                        // Builds the absolute destination as in the query branch. A screen or
                        // UploadFor value that is not listed leaves tempPath empty, so myPath is
                        // the web root itself.
                        string myPath = Environment.WebRootPath + tempPath;

                        // The roles of the two names are swapped compared with the query branch:
                        // renamefile holds the client's file name and filename holds the stored
                        // one.
                        string renamefile = System.IO.Path.GetFileName(postedFile.FileName);
                        string Extension = System.IO.Path.GetExtension(renamefile);
                        string filename = string.Empty;
                        decimal fileSize = postedFile.Length / (1024 * 1024);
                        // Acceptance here differs from the query branch. ImportTestUpdate and
                        // ImportLocation need .xls, and the update, health counselling and OCR
                        // screens accept .xls or .xlsx. ServiceResult, Circular and
                        // UploadOrganizationPhoto still accept any extension.
                        if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.ServiceResult || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreeze && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || SecuritySession.UserProfile.CurrentScreenId == (int)CommunicationScreenId.Communication.Circular || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Security.UploadOrganizationPhoto
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto && (Extension.ToLower() == ".png" || Extension.ToLower() == ".jpg"))
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx")) //Employee Dynamic Update
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.GeneralExaminationUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.TestUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.VitalBulkUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             //Health Connect, Pulmo ,Audio Import
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.Other.HealthCounselling && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.AudiometryUpdate && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))

                               //Stock Inword, Stock Issue and Stock Adjustment
                               || (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRReader && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRNew && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            )
                        {
                            // A newly created folder gets the same access rule as in the query
                            // branch.
                            if (!Directory.Exists(myPath))
                            {
                                Directory.CreateDirectory(myPath);
                                DirectoryInfo dInfo = new DirectoryInfo(myPath);
                                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                                dSecurity.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                                dInfo.SetAccessControl(dSecurity);

                            }
                            if (Extension.ToLower() == ".jpg" || Extension.ToLower() == ".jpeg" || Extension.ToLower() == ".png" || Extension.ToLower() == ".gif")
                            {
                                if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                                {
                                    filename = "LoginBG" + System.IO.Path.GetExtension(renamefile);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);

                                }
                                else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                                {
                                    filename = "OrgLogo" + System.IO.Path.GetExtension(renamefile);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);
                                }
                                else
                                {
                                    // Employee photos drop an existing .jpg or .png with the same
                                    // name before the new file is written.
                                    if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                                    {
                                        string FileName = System.IO.Path.GetFileNameWithoutExtension(renamefile);

                                        if (System.IO.File.Exists(myPath + "/" + FileName + ".jpg") || System.IO.File.Exists(myPath + "/" + FileName + ".png"))
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                            System.IO.File.Delete(myPath + "/" + FileName + ".png");
                                        }
                                    }

                                    // Other images are stored under the client's file name in the
                                    // screen's folder.
                                    filename = renamefile;
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);
                                }
                            }
                            else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination
                                || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers
                                || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate
                                || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate || SecuritySession.UserProfile.CurrentScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers || SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate
                                || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.GeneralExaminationUpdate || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.TestUpdate || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.VitalBulkUpdate
                                || SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.Other.HealthCounselling || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.AudiometryUpdate
                                || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster || SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk || SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New
                                || SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation || SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment
                                || SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRReader || SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRNew)
                            {

                                // Each screen gets its fixed name as in the query branch. The
                                // first five checks are separate ifs, and from ImportDependent on
                                // the arms form one else-if chain.
                                if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportEmployee)
                                {
                                    filename = "Import_Employees" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportUsers)
                                {
                                    filename = "User" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportAsset)
                                {
                                    filename = "Assetimport" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportFirstAid)
                                {
                                    filename = "ImportFirstAidMaster" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportDependent)
                                {
                                    filename = "Import_Dependent_Template" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExamination)
                                {
                                    filename = "ImportAudiometryData.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                                {
                                    filename = "StockItems" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                                {
                                    filename = "New_StockItem_Import" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemResticate)
                                {
                                    filename = "StockItemsForResticate" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.EmployeeDataUpdate)
                                {
                                    filename = "EmployeeDataUpdate_Import_Template.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.GeneralExaminationUpdate)
                                {
                                    // Each update screen deletes its previous fixed-name workbook
                                    // before writing, so only the latest upload remains for that
                                    // org.
                                    if (System.IO.File.Exists(myPath + "/" + "GeneralTemplate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "GeneralTemplate.xls");
                                    }
                                    filename = "GeneralTemplate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.VitalBulkUpdate)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "VitalUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "VitalUpdate.xls");
                                    }
                                    filename = "VitalUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)SupportScreenId.Other.HealthCounselling)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "HealthConnect.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "HealthConnect.xls");
                                    }
                                    filename = "HealthConnect.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.TestUpdate)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate.xls");
                                    }
                                    filename = "TestUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PulmonaryUpdate)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "PulmonaryUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "PulmonaryUpdate.xls");
                                    }
                                    filename = "PulmonaryUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.AudiometryUpdate)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "AudiometryUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "AudiometryUpdate.xls");
                                    }
                                    filename = "AudiometryUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportTestUpdate)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate" + Extension))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate" + Extension);
                                    }
                                    filename = "TestUpdate" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ComponentsScreenId.Alert.SendAlertOthers)
                                {
                                    filename = "Send_Alert_Template.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Configuration.ImportMaster)
                                {
                                    filename = "Master_data.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInwardBulk)
                                {
                                    filename = "StockInword.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockInward_New)
                                {
                                    filename = "StockInward_New.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockIssue_New)
                                {
                                    filename = "StockIssue_New.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportLocation)
                                {
                                    filename = "Location" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)MaterialManagementScreenId.Procurement.StockAdjustment)
                                {
                                    filename = "StockAdjustment.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportExaminationAll)
                                {
                                    // Timestamped names keep every examination import. The two OCR
                                    // screens below use an ImportOCR_ prefix in the same way.
                                    filename = "ImportExamination_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRReader)
                                {
                                    filename = "ImportOCR_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == (int)ClinicalInformationScreenId.Examination.OCRNew)
                                {
                                    filename = "ImportOCR_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                // Overwrites any file with the chosen name. The reply and
                                // ImagePath get the path relative to the web root.
                                using (var stream = new FileStream(myPath + "/" + filename, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + filename);
                                context.Session.SetString("ImagePath", tempPath + "/" + filename);
                            }
                            else
                            {
                                // Other accepted types keep the client's file name.
                                using (var stream = new FileStream(myPath + "/" + renamefile, FileMode.Create))
                                {
                                    postedFile.CopyTo(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + renamefile);
                                context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)HRScreenId.EmployeeManagement.UploadEmployeePhoto)
                        {
                            // An employee photo with an extension other than .png or .jpg ends
                            // here. The message goes to TempData for a later request, and no
                            // response text is written.
                            TempData["ErrorMessage"] = "Please Select Proper Formate Photo.";
                        }
                        else
                        {
                            // Any other screen and extension pair gets this message, and nothing
                            // is stored.
                            await context.Response.WriteAsync("session not created");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try block is logged here and goes no further, including
                // a bad screen id in the query value or an image the fallback cannot decode. The
                // client receives whatever was written before the exception.
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Returns five characters, each drawn independently from the 36 upper-case letters and
        /// digits through the cryptographic RandomNumberGenerator, for example "K7Q2Z". That allows
        /// 36^5 = 60,466,176 values. ProcessRequest uses it as the folder name for a batch of data
        /// update files.
        /// </summary>
        public static string RandomString()
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 5)
              .Select(s => s[System.Security.Cryptography.RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }
    }
}
