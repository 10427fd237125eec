/*
 * Exposes HTTP POST endpoints for check-list master data: check item groups, check items, their
 * check points, the employees in charge and the check point field types, plus an Excel import.
 * Each action reads the raw request body as JSON, deserializes it into a request entity, calls one
 * or more CheckListMasterDB methods, and wraps the outcome in a CommonDataOut. A successful result
 * is serialized and passed through Common.EncryptAPIData_unicode into Data. StatusCode 1 means
 * success, 3 means nothing found, 0 means a rejected save or delete, and -1 means failure. The
 * constructor picks the connection string for each request before any action runs, and every
 * database call goes through that connection string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.IO;
using System.Data;
using Serilog;
using System;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v{version}/CheckListMaster/{ActionName}, so each public action is
    /// reached by its own method name. All actions require a Bearer-authenticated caller and also
    /// pass through the DecryptAPIRequest filter.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CheckListMasterController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and reused by every CheckListMasterDB instance and by the
        /// Common helper in UploadFile.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment hostingEnvironment;
        /// <summary>
        /// Copied from the session profile when one exists; otherwise they stay at their default of
        /// 0.
        /// </summary>
        public int cOrgId, cStoreLocationId;
        public long cUserId;

        public CheckListMasterController(IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            this.hostingEnvironment = hostingEnvironment;
            // An OrgId request header is used only when there is no session profile. If the
            // profile is present, its OrgId wins even when the header is also sent.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header. That exception is raised during
                // controller construction, outside any action's try/catch, so no CommonDataOut is
                // returned for it.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else { strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration); }
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }
        /// <summary>
        /// Expression-bodied property, so every access builds a new CheckListMasterDB over the same
        /// connection string. An action that makes two calls therefore uses two separate instances.
        /// </summary>
        CheckListMasterDB _CheckListMasterDB => new CheckListMasterDB(strConnectionString);
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemPointFieldTypeList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                // Every action reads the body the same way: the whole stream is read to a string
                // and then deserialized with Newtonsoft.Json. An empty body deserializes to null,
                // which the database layer then receives as the request object.
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                MyCheckPoint objMyCheckPointRequest = JsonConvert.DeserializeObject<MyCheckPoint>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemPointFieldTypeList(objMyCheckPointRequest);
                // The Count check treats an empty list the same as null. Both give StatusCode 3,
                // "No record found!!!" and a null Data, and only a list with at least one item is
                // serialized, encrypted and marked 1.
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null && data.Count > 0 ? 1 : 3,
                    StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception is logged in full, but the caller only receives a generic message
                // with StatusCode -1. This same pattern is repeated in each action.
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemGroupMasterList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemGroupMaster objRequest = JsonConvert.DeserializeObject<CheckItemGroupMaster>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemGroupMasterList(objRequest);
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null && data.Count > 0 ? 1 : 3,
                    StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemMaster objRequest = JsonConvert.DeserializeObject<CheckItemMaster>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemMasterList(objRequest);
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null && data.Count > 0 ? 1 : 3,
                    StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns one check item rather than a list, so unlike the list actions the success test
        /// is only a null check and there is no Count check.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterListById()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemMaster objRequest = JsonConvert.DeserializeObject<CheckItemMaster>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemMasterListById(objRequest);
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null ? 1 : 3,
                    StatusMessage = data != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemInChargeEmployeeList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemInChargeEmployee objRequest = JsonConvert.DeserializeObject<CheckItemInChargeEmployee>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemInChargeEmployeeList(objRequest);
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null && data.Count > 0 ? 1 : 3,
                    StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemCheckPointList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemCheckPoint objRequest = JsonConvert.DeserializeObject<CheckItemCheckPoint>(MyData.ToString());
                var data = await _CheckListMasterDB.GetCheckItemCheckPointList(objRequest);
                commonDataOutObj = new CommonDataOut
                {
                    Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null,
                    StatusCode = data != null && data.Count > 0 ? 1 : 3,
                    StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Saves a check item header first and then its check points. The check points can only be
        /// written once the header's id is known, because each point is stamped with that id before
        /// the second database call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateCheckItem()
        {
            CommonDataOut comm;
            try
            {
                var MyData = default(string);
                using (StreamReader reader = new StreamReader(Request.Body))
                    MyData = await reader.ReadToEndAsync();
                CheckItemMaster CheckItemMaster = JsonConvert.DeserializeObject<CheckItemMaster>(MyData.ToString());
                int statusCode = 0;
                string statusMessage = string.Empty;
                // The returned id is interpreted by sign and value. Any positive value is success,
                // -103 maps to StatusCode 3 "No record found!!!", -101 maps to StatusCode 0 "Title
                // already exist", and every other value maps to -1.
                int CheckItemId = await _CheckListMasterDB.CreateorUpdateCheckItem(CheckItemMaster);
                if (CheckItemId > 0)
                {
                    // Check points are saved only when the header save succeeded and the list is
                    // non-empty. A null or empty list skips the second call entirely.
                    if (CheckItemMaster.CheckItemCheckPointList != null && CheckItemMaster.CheckItemCheckPointList.Count > 0)
                    {
                        foreach (CheckItemCheckPoint item in CheckItemMaster.CheckItemCheckPointList)
                        {
                            // Overwrites whatever CheckItemMasterId the client sent, so on a new
                            // item every point is linked to the freshly created id.
                            item.CheckItemMasterId = CheckItemId;
                        }
                        await _CheckListMasterDB.CreateorUpdateCheckItemCheckPoint(CheckItemMaster.CheckItemCheckPointList, CheckItemMaster);
                    }
                    // The message depends on the Id the client sent, not on the returned id. For
                    // example, a request with Id 0 that comes back as 42 gives "Saved
                    // Successfully" with Data holding the encrypted "42". A request with Id 42
                    // gives "Updated Successfully".
                    if (CheckItemMaster.Id <= 0)
                    {
                        statusMessage = "Saved Successfully";
                    }
                    else
                    {
                        statusMessage = "Updated Successfully";
                    }
                    statusCode = 1;
                }
                else if (CheckItemId == -103) { statusCode = 3; statusMessage = "No record found!!!"; }
                else if (CheckItemId == -101) { statusCode = 0; statusMessage = "Title already exist"; }
                else
                {
                    // The same Id test picks the failure wording, "Error in Saving" for a new item
                    // and "Error in Updation" for an existing one.
                    if (CheckItemMaster.Id <= 0)
                    {
                        statusMessage = "Error in Saving";
                    }
                    else
                    {
                        statusMessage = "Error in Updation";
                    }
                    statusCode = -1;
                }
                // Data always carries the encrypted database return value, including the negative
                // codes, so the client receives both the code and the message.
                comm = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckItemId)),
                    StatusCode = statusCode,
                    StatusMessage = statusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                comm = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return comm;
        }

        /// <summary>
        /// Deletion is attempted only after IsReffered reports the item is not referenced
        /// elsewhere. A referenced item is never passed to DeleteCheckItemMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteCheckItemMaster()
        {
            CommonDataOut comm;
            try
            {

                var MyData = default(string);
                using (StreamReader sr = new StreamReader(Request.Body))
                    MyData = await sr.ReadToEndAsync();
                CheckItemMaster CheckItemMaster = JsonConvert.DeserializeObject<CheckItemMaster>(MyData.ToString());
                var Isreffered = await _CheckListMasterDB.IsReffered(CheckItemMaster);
                if (!Isreffered)
                {
                    int statusCode = 0;
                    string statusMessage = string.Empty;
                    int DeleteStatus = await _CheckListMasterDB.DeleteCheckItemMaster(CheckItemMaster);

                    // The database return value becomes the status code directly. For example, a
                    // return of 1 gives StatusCode 1, "Success" and Data holding the encrypted
                    // "1". A return of -101 is rewritten to 3 with "No record found!!!". Any other
                    // value is rewritten to -1 with "Error in Deleting".
                    statusCode = DeleteStatus;

                    if (statusCode > 0)
                    {
                        statusMessage = "Success";
                    }
                    else if (statusCode == -101)
                    {
                        statusCode = 3;
                        statusMessage = "No record found!!!";
                    }
                    else
                    {
                        statusCode = -1;
                        statusMessage = "Error in Deleting";
                    }
                    // Returns directly from inside the try block. Data is filled only when the
                    // final statusCode is positive, so the 3 and -1 outcomes carry a null Data.
                    return new CommonDataOut
                    {
                        Data = statusCode > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode)) : null,
                        StatusCode = statusCode,

                        StatusMessage = statusMessage
                    };
                }
                else
                {
                    // A referenced item is reported with StatusCode 0, and Data holds the
                    // encrypted constant -103 rather than a database result.
                    comm = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                comm = new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return comm;
        }

        /// <summary>
        /// Imports check-list rows from an uploaded spreadsheet in several steps. The first
        /// uploaded file is saved under the web root, read into a DataSet and then deleted. The
        /// first sheet is then bounded to 1–200 rows and checked against the import field
        /// definitions from the database. Only when every check passes are the rows handed to
        /// GetDataTableResult.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<CheckItemCheckPointValidFile> data = new List<CheckItemCheckPointValidFile>();
            string SqlCommand = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // When there is no file, or the extension fails ValidateDefaultExtension, or the
                // saved file cannot be found, dt stays an empty DataTable. The row-count check
                // below then reports "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    string Path = Common.CommonUploadDirectory();

                    var webRootPath = hostingEnvironment.WebRootPath;
                    string newPath = System.IO.Path.Combine(webRootPath, Path);

                    IFormFile file = Request.Form.Files[0];
                    // The name comes from the Content-Disposition header with its surrounding
                    // quotes trimmed. Path.GetFileName then keeps only the final segment, so any
                    // directory parts the client supplied are dropped.
                    string fileName = System.IO.Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    if (Common.ValidateDefaultExtension(fileName))
                    {
                        Common objCommon = new Common(strConnectionString, null);
                        await objCommon.UploadImage(fileName, file, newPath);
                        string fullPath = System.IO.Path.Combine(newPath, fileName);
                        // The file is read only if it actually exists after UploadImage. It is
                        // deleted straight after reading, so only the in-memory DataSet is used
                        // from here on, and only its first table becomes dt.
                        bool Exists = System.IO.File.Exists(fullPath);
                        if (Exists)
                        {
                            ds = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            System.IO.File.Delete(fullPath);
                            dt = ds.Tables[0];
                        }
                    }
                }

                // The limit is inclusive. A sheet with exactly 200 rows continues, while 201 rows
                // is rejected with StatusCode -1.
                if (dt.Rows.Count > 200)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Please Import 200 Record.In Sheet More then 200 record Found";
                    return commonDataOutObj;
                }
                else if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                // The field definitions the sheet is validated against come from the database on
                // every call.
                DataSet dsAppColumnList = await _CheckListMasterDB.GetImportFieldMaster();
                DataSet objectDataSet = dsAppColumnList;

                DataSet datas = new DataSet();
                string retVal;
                if (ds.Tables.Count > 0)
                {
                    // The two validators return text. Their messages are concatenated, so a single
                    // empty string means both the column check against the field definitions and
                    // the row check on the first sheet passed.
                    retVal = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(objectDataSet, ds);
                    retVal = retVal + LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
                // Any non-empty validation text is returned as the StatusMessage itself with
                // StatusCode -1, letting the client display the combined problems.
                if (retVal == "")
                {
                    List<Tuple<string, object, int, bool>> requestmaster;
                    // The result is a list of four-item tuples built from the whole DataSet and
                    // the first sheet. Newtonsoft serializes each tuple with properties Item1 to
                    // Item4 before it is encrypted into Data.
                    requestmaster = await _CheckListMasterDB.GetDataTableResult(ds, dt);
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(requestmaster));
                    return commonDataOutObj;
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = retVal;
                    return commonDataOutObj;

                }
            }
            catch (Exception ex)
            {
                // Unlike the other actions, failures here are reported as "Error on loading" on
                // the same commonDataOutObj instance, which has no fields set at this point
                // because every earlier assignment is followed by a return.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Log.Error(ex, ex.Message);
                return commonDataOutObj;
            }
        }
    }
}
