/*
 * Serves the permit request workflow over versioned, bearer-authenticated POST endpoints:
 * templates, sections, question and answer types, worker profiles, sites, and saving a permit with
 * its answers. The constructor resolves one organisation's connection options, and the
 * permitRequestDA property builds a new PermitRequestDA over them on each use. Most endpoints read
 * and deserialize the raw body, call one data-access method, and wrap the encrypted JSON result in
 * a CommonDataOut whose StatusCode is 1 when rows or items came back. GetWorkerProfileDetail also
 * loads the worker's photo from blob storage, a document folder or the web root and appends it as
 * a base64 data URI. GetSiteHierarchy returns its list unwrapped and has no catch.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Safety.Permit.WorkerProfile;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Safety.PermitBE.PermitRequest;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,4,5,10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PermitRequestController : ControllerBase
    {

        /// <summary>
        /// Set once by the constructor from the organisation it selects; permitRequestDA and
        /// workerProfileService are built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IConfiguration configuration;
        private readonly ICache _Cache;

        public IOptions<AppSettings> Options { get; }
        private readonly clConn clConnObj;
        /// <summary>
        /// Root folder for type 2 worker photos; IsInsideFolder keeps every built photo path under
        /// it.
        /// </summary>
        private readonly string DocumentPath;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Storage account connection string parsed when a worker photo has type 3.
        /// </summary>
        private readonly string StorageConnection;

        private readonly CommonFunction commonFunction;

        /// <summary>
        /// Built anew on every access from the org-resolved options and the configuration.
        /// </summary>
        public WoerkerProfileCommon workerProfileService => new(strConnectionString, configuration);
        #region DA Initialization
        /// <summary>
        /// Gets PermitRequestDA
        /// </summary>
        public PermitRequestDA permitRequestDA => new PermitRequestDA(strConnectionString);

        /// <summary>
        /// Organisation selection matches PermitDashboardController: the OrgId header when there is
        /// no session profile, else the profile's OrgId, else Startup.DefaultOrgId. A non-integer
        /// header makes int.Parse throw.
        /// </summary>
        public PermitRequestController(IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration _configuration, IHttpContextAccessor context,
           ICache cache, IWebHostEnvironment _env)
        {
            configuration = _configuration;
            if (context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
            else if (SessionHelper.SecuritySession.UserProfile != null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(Convert.ToInt32(Startup.DefaultOrgId),_configuration);
            }
            _Cache = cache;
            // clConnObj and commonFunction receive the injected options, not the org-resolved
            // strConnectionString, so the OrgId header and session do not switch them.
            clConnObj = new clConn(_strConnectionString);
            commonFunction = new CommonFunction(_strConnectionString, _configuration, context);
            env = _env;
        }

        #endregion

        #region Get Methods For Permit Tempate        

        /// <summary>
        /// No field of the request is checked before it goes to LoadPermitTemplateMasterAsync. A
        /// null list makes result.Count throw, and the catch turns that into the retry reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPermitTemplate()
        {
            try
            {
                PermitRequest permitRequest;

                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitRequest>(request);
                }
                var result = await permitRequestDA.LoadPermitTemplateMasterAsync(permitRequest);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result.Count > 0) ? 1 : 0,
                    StatusMessage = (result.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }


        [HttpPost]
        public async Task<CommonDataOut> GetWorkerProfileDetail()
        {
            try
            {
                PermitRequest permitRequest;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitRequest>(request);
                }
                DataSet result = await permitRequestDA.GetWorkerProfileDetail(permitRequest);
                // The photo is resolved only when the first table has a row. Otherwise the DataSet
                // is returned unchanged, with StatusCode 0.
                if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0)
                {
                    // The type value chooses where the photo lives: 3 is blob storage, 2 is the
                    // document folder, and anything else is the web root's Content folder. An
                    // empty value is read as 0.
                    int type = (result.Tables[0].Rows[0]["type"].ToString() != "") ? Convert.ToInt32(result.Tables[0].Rows[0]["type"].ToString()) : 0;
                    string fileName = result.Tables[0].Rows[0]["FileName"].ToString();
                    string ImagePath = "";
                    if (type == 3)
                    {
                        // The container is created if it is missing, then the file is fetched by
                        // its blob path. For example OrgId 7, WorkProfileId 12 and file x.jpg give
                        // Content/7/WorkerProfile/12/x.jpg.
                        CloudStorageAccount account = CloudStorageAccount.Parse(StorageConnection);
                        var client = account.CreateCloudBlobClient();
                        var container = client.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        permitRequest.EmployeePhoto = AzureStorageProvider.GetAzureFile($"Content/{permitRequest.OrgId}/WorkerProfile/{permitRequest.WorkProfileId}/{fileName}");
                    }
                    else if (type == 2)
                    {
                        // Both IsInsideFolder and File.Exists must pass; otherwise EmployeePhoto
                        // keeps whatever value came in the request.
                        ImagePath = $"{DocumentPath}/{permitRequest.OrgId}/WorkerProfile/{permitRequest.WorkProfileId}/{fileName}";
                        if (IsInsideFolder($"{DocumentPath}/", ImagePath) && System.IO.File.Exists(ImagePath))
                        {
                            using (var newfile = System.Drawing.Image.FromFile(ImagePath))
                            {
                                ImageConverter converter = new ImageConverter();
                                // ImageConverter turns the loaded image into encoded bytes. The
                                // data URI prefix is fixed to jpg whatever the file's format.
                                byte[] imageData = (byte[])converter.ConvertTo(newfile, typeof(byte[]));
                                permitRequest.EmployeePhoto = $"data:image/jpg;base64," + Convert.ToBase64String(imageData);                             
                            };
                        }
                    }
                    else
                    {
                        ImagePath = $"{env.WebRootPath}/Content/{permitRequest.OrgId}/WorkerProfile/{permitRequest.WorkProfileId}/{fileName}";
                        if (IsInsideFolder($"{env.WebRootPath}/Content/", ImagePath) && System.IO.File.Exists(ImagePath))
                        {
                            // The file is opened by a relative path: the WebRootPath prefix is
                            // swapped for "wwwroot" and backslashes for slashes. It therefore
                            // resolves against the process's current directory, while the
                            // existence check above used the full path.
                            using (var newfile = System.Drawing.Image.FromFile("wwwroot" + ImagePath.Substring(env.WebRootPath.Length).Replace("\\", "/")))
                            {
                                ImageConverter converter = new ImageConverter();
                                byte[] imageData = (byte[])converter.ConvertTo(newfile, typeof(byte[]));
                                permitRequest.EmployeePhoto = $"data:image/jpg;base64," + Convert.ToBase64String(imageData);                               
                            };
                        }
                    }
                    // The second table is reshaped into a photo column: Id and Type are removed
                    // and filename is renamed EmployeePhoto. The appended row's values fill
                    // columns in order, so the photo lands in the first remaining column. Each of
                    // these columns must exist, or Remove or the indexer throws and the catch
                    // answers.
                    result.Tables[1].Columns.Remove("Id");
                    result.Tables[1].Columns.Remove("Type");
                    result.Tables[1].Columns["filename"].ColumnName = "EmployeePhoto";
                    result.Tables[1].Rows.Add(new object[] { permitRequest.EmployeePhoto });
                }
                // StatusCode reads Tables[0] again, so a null DataSet throws here and the reply is
                // the retry message.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (result.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetPermitSection()
        {
            try
            {
                PermitRequest permitRequest;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitRequest>(request);
                }
                DataSet result = await permitRequestDA.GetPermitSection(permitRequest);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (result.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetQuestionAnwserTypeList()
        {
            try
            {
                PermitRequest permitRequest;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitRequest>(request);
                }
                // Status follows the list's Count; a null list throws into the catch.
                var result = await permitRequestDA.FillPermitSectionListAsync(permitRequest);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result.Count > 0) ? 1 : 0,
                    StatusMessage = (result.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetWorkerProfileList()
        {
            try
            {
                Core.Business.Safety.PermitBE.WorkerProfileIn workerProfileIn;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    workerProfileIn = JsonConvert.DeserializeObject<Core.Business.Safety.PermitBE.WorkerProfileIn>(request);
                }
                DataSet result = await permitRequestDA.GetWorkerProfileList(workerProfileIn);
                string JSONString = "[]";
                // CheckDsIsNull decides both the conversion and the status. When it returns false,
                // Data is the encrypted empty array "[]" and StatusCode is 0.
                if (Common.CheckDsIsNull(result))
                {
                    // Only the first table is sent, converted by clConnObj instead of serializing
                    // the whole DataSet.
                    JSONString = clConnObj.DataTableToJSONArray(result.Tables[0], false);
                }
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JSONString),
                    StatusCode = (Common.CheckDsIsNull(result)) ? 1 : 0,
                    StatusMessage = (Common.CheckDsIsNull(result)) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> UpdateWorkerProfile()
        {
            try
            {
                long statusCode = 0;
                UpdateWorkerProfile updateWorkerProfile;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    updateWorkerProfile = JsonConvert.DeserializeObject<UpdateWorkerProfile>(request);
                }
                // A profile is written only for a positive Id. Otherwise statusCode stays 0, and
                // the reply carries "Error in Updation!!!" with Data encrypting 0.
                if (updateWorkerProfile.Id > 0)
                { 
                    statusCode = await permitRequestDA.CreateOrUpdateData(updateWorkerProfile);
                }
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode)),
                    StatusCode = (statusCode > 0) ? 1 : 0,
                    StatusMessage = (statusCode > 0) ? "Successfully Updated" : "Error in Updation!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        /// <summary>
        /// No try/catch and no CommonDataOut wrapping: the dropdown list is returned unencrypted,
        /// and any exception goes up to the ASP.NET Core pipeline.
        /// </summary>
        [HttpPost]
        public async Task<List<DropdownItem>> GetSiteHierarchy([FromBody] PermitRequest permitRequest)
        {
            return await permitRequestDA.GetSiteDropDown(permitRequest);
        }

        [HttpPost]
        public async Task<CommonDataOut> GetPermitDetails()
        {
            try
            {
                PermitRequest permitRequest;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitRequest>(request);
                }
                // Calls the same GetPermitSection as the GetPermitSection endpoint, so both give
                // the same reply for the same body.
                DataSet result = await permitRequestDA.GetPermitSection(permitRequest);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (result.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }
        [HttpPost]
        public async Task<CommonDataOut> SavePermitDetails()
        {
            try
            {
                long statusCode = 0;
                PermitAnswerRequest permitRequest;
                using (var sr = new StreamReader(Request.Body))
                {
                    var request = await sr.ReadToEndAsync();
                    permitRequest = JsonConvert.DeserializeObject<PermitAnswerRequest>(request);
                }
                // The permit rows are saved first, and the long this returns is then passed to
                // SavePermitRequestDetail together with the answers.
                if (permitRequest.PermitDetails != null && permitRequest.PermitDetails.Count > 0)
                {
                    var modifiedPermitDetails = permitRequest.PermitDetails;
                    statusCode = await permitRequestDA.CreateOrUpdatePermitData(modifiedPermitDetails);
                }
                // Answers are saved only after a positive permit result. The answer save's own
                // result is not inspected, so the reply depends on the permit save alone: a permit
                // save returning 42 passes 42 with the answers and replies StatusCode 1 with Data
                // encrypting 42.
                if (statusCode > 0 && permitRequest.AnswerDetails != null && permitRequest.AnswerDetails.Count > 0)
                {
                    var modifiedanswerdetails = permitRequest.AnswerDetails;
                    await permitRequestDA.SavePermitRequestDetail(statusCode, modifiedanswerdetails);
                }
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode)),
                    StatusCode = (statusCode > 0) ? 1 : 0,
                    StatusMessage = (statusCode > 0) ? "Successfully Saved" : "Error in Save!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }

        /// <summary>
        /// Normalizes both paths with Path.GetFullPath, which collapses segments such as "..", then
        /// compares prefixes case-insensitively. The base keeps its trailing slash so that a
        /// sibling folder does not match. With base /docs/, /docs/../etc/a.jpg becomes /etc/a.jpg
        /// and /docs2/a.jpg stays as it is, and both return false.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string filePath)
        {
            string root = Path.GetFullPath(baseFolder);
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
