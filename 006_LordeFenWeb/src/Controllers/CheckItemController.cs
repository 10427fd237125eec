/*
 * Serves versioned, bearer-authenticated POST endpoints that list, save, delete and import check
 * items along with their check points, in-charge employees, approval authorities and custom
 * fields. Each action reads the raw request body as JSON and deserializes it into an entity. It
 * then passes that entity to a CheckItemDB built on the organization's connection string, and
 * wraps the outcome in a CommonDataOut whose Data is the JSON result passed through
 * Common.EncryptAPIData_unicode. The constructor fixes the connection string and the
 * session-derived org, store and user ids once, and the actions share them. Status codes follow
 * one pattern: 1 for success, 3 for no record, 0 or -1 for rejected or failed requests, with
 * exceptions logged through Serilog and turned into a generic -1 reply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.SessionHelper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routing resolves to api/v{version}/CheckItem/{ActionName}, so each public action below is
    /// its own POST URL, and callers must present a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CheckItemController : ControllerBase
    {
        /// <summary>
        /// Holds the connection string for the caller's organization; it is chosen once in the
        /// constructor and handed to every CheckItemDB and clConn created below.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment hostingEnvironment;
        /// <summary>
        /// These are copied from the session profile and keep their default of 0 when no profile
        /// exists, so UpdateApproverStatusAndRemark then writes "0" as the updating user.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        /// <summary>
        /// Picks the tenant database before any action runs: a request with no session profile but
        /// a non-empty OrgId header is routed by that header, otherwise by the profile's OrgId.
        /// </summary>
        public CheckItemController(IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            this.hostingEnvironment = hostingEnvironment;
            // Int32.Parse throws on a non-numeric OrgId header, so such a request fails while the
            // controller is being constructed, outside any action's try block.
            if (SecuritySession.UserProfile == null && _context.HttpContext.Request.Headers["OrgId"].ToString() != "")
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            // This is checked apart from the branch above because the header path runs with no
            // profile, and in that case the ids stay unset.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }

        /// <summary>
        /// Builds a fresh CheckItemDB on every access, so each action call gets its own instance
        /// bound to strConnectionString and nothing is cached between calls.
        /// </summary>
        private CheckItemDB _CheckItemDB
        {
            get
            {
                return new CheckItemDB(strConnectionString);
            }
        }

        /// <summary>
        /// Also returns a new clConn per access, so a single statement that reads clConnObj twice,
        /// as the DML calls below do, works with two separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the check point field types that match the posted MyCheckPoint filter; a null or
        /// empty list gives status 3 and null Data rather than an encrypted empty array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemPointFieldTypeList()
        {
            try
            {
                string JsonData = string.Empty;
                // Disposing the reader also closes Request.Body, so the body can be read only here
                // within the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    JsonData = await sr.ReadToEndAsync();
                }
                // A body of JSON null deserializes to a null filter, which is passed on to the DB
                // call unchanged.
                var obj = JsonConvert.DeserializeObject<MyCheckPoint>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemPointFieldTypeList(obj);
                // The same condition drives Data, StatusCode and StatusMessage, so a non-empty
                // list always pairs encrypted JSON with code 1 and "Success".
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw, since every path through it returns earlier;
            // the exception detail stays in the log and the client gets only this generic message.
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Lists check item groups for the posted CheckItemGroupMaster filter, with the same
        /// empty-list-to-status-3 rule as the field type list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemGroupMasterList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemGroupMaster>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemGroupMasterList(obj);
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Lists check item masters, using the posted CheckItemMaster as the filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemMaster>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemMasterList(obj);
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Lists approvers and takes its filter as a CheckItemMaster rather than as an approver
        /// type.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckApproverList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemMaster>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckApproverList(obj);
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Fetches check item data for the id carried in the posted CheckItemMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterListById()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemMaster>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemMasterListById(obj);
                // Only a null result yields status 3 here; there is no Count test as in the list
                // actions, so any non-null value, even an empty collection, is returned as
                // Success.
                return new CommonDataOut
                {
                    Data = lst != null
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null ? 1 : 3,
                    StatusMessage = lst != null
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Lists in-charge employees for the posted CheckItemInChargeEmployee filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemInChargeEmployeeList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemInChargeEmployee>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemInChargeEmployeeList(obj);
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Lists check points for the posted CheckItemCheckPoint filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemCheckPointList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemCheckPoint>(JsonData.ToString());
                var lst = await _CheckItemDB.GetCheckItemCheckPointList(obj);
                return new CommonDataOut
                {
                    Data = lst != null && lst.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null && lst.Count > 0 ? 1 : 3,
                    StatusMessage = lst != null && lst.Count > 0
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Saves a check item and then its child collections in order: the master first, because
        /// its returned id links every child row, then in-charge employees, approval authorities,
        /// check points and custom fields.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateCheckItem()
        {
            try
            {
                CheckItemMaster CheckItemMaster;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var JsonData = await reader.ReadToEndAsync();
                    CheckItemMaster = JsonConvert.DeserializeObject<CheckItemMaster>(JsonData.ToString());
                }
                int ResultCode = 0;
                string ResultMessage = string.Empty;
                // A positive value is the saved record's id; -103 and -101 are handled below as
                // not found and duplicate title, and any other value counts as a failure.
                int CheckItemId = await _CheckItemDB.CreateorUpdateCheckItem(CheckItemMaster);

                if (CheckItemId > 0)
                {
                    // Each child list is stamped with the returned id before saving, so on an
                    // insert the children point at the record just created rather than at whatever
                    // id the client sent; a null or empty list means the DB is not asked to change
                    // that collection.
                    if (CheckItemMaster.CheckItemInChargeEmployeeList != null && CheckItemMaster.CheckItemInChargeEmployeeList.Count > 0)
                    {
                        var lstCheckItemInChargeEmployee = CheckItemMaster.CheckItemInChargeEmployeeList;
                        foreach (var item in lstCheckItemInChargeEmployee)
                        { item.CheckItemMasterId = CheckItemId; }

                        await _CheckItemDB.CreateorUpdateCheckItemInChargeEmployee(lstCheckItemInChargeEmployee);
                    }

                    if (CheckItemMaster.CheckItemApprovalAuthorityEmployeeList != null && CheckItemMaster.CheckItemApprovalAuthorityEmployeeList.Count > 0)
                    {
                        var lstCheckItemApprovalAuthorityEmployee = CheckItemMaster.CheckItemApprovalAuthorityEmployeeList;
                        foreach (var item in lstCheckItemApprovalAuthorityEmployee)
                        { item.CheckItemMasterId = CheckItemId; }

                        await _CheckItemDB.CreateorUpdateCheckItemApprovalAuthorityEmployee(lstCheckItemApprovalAuthorityEmployee);
                    }

                    if (CheckItemMaster.CheckItemCheckPointList != null && CheckItemMaster.CheckItemCheckPointList.Count > 0)
                    {
                        var CheckItemCheckPointList = CheckItemMaster.CheckItemCheckPointList;
                        foreach (var item in CheckItemCheckPointList)
                        { item.CheckItemMasterId = CheckItemId; }

                        // Only the check point save also receives the master entity, which gives
                        // that DB method access to the master's fields.
                        await _CheckItemDB.CreateorUpdateCheckItemCheckPoint(CheckItemCheckPointList, CheckItemMaster);
                    }

                    // Custom fields are the exception: posting none runs the delete below, which
                    // clears every stored custom field for this check item, so leaving the list
                    // out of an update removes them.
                    if (CheckItemMaster.CheckItemCustomFieldList != null && CheckItemMaster.CheckItemCustomFieldList.Count > 0)
                    {
                        var CheckItemCustomFieldList = CheckItemMaster.CheckItemCustomFieldList;
                        foreach (var item in CheckItemCustomFieldList)
                        { item.CheckItemMasterId = CheckItemId; }

                        await _CheckItemDB.CreateorUpdateCheckItemCustomFieldList(CheckItemCustomFieldList);
                    }
                    else
                    {
                        // This inner try logs a failed delete without aborting the save, so the
                        // reply still reports success.
                        try
                        {
                            // The id is passed as a SQL parameter rather than being built into the
                            // statement text.
                            string sql = "delete from sSupport.tCheckItemCustomFields where CheckItemMasterId = @rCheckItemMasterId";
                            int i = await clConnObj.ExecuteDMLSQLAsync(sql, CommandType.Text,
                                clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckItemId.ToString()));
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                        }
                    }

                    // The posted Id, not CheckItemId, chooses the wording; for example, Id 0 saved
                    // as record 57 reports "Saved Successfully", while Id 57 reports "Updated
                    // Successfully".
                    if (CheckItemMaster.Id <= 0)
                    {
                        ResultMessage = "Saved Successfully";
                    }
                    else
                    {
                        ResultMessage = "Updated Successfully";
                    }
                    ResultCode = 1;
                }
                else if (CheckItemId == -103)
                {
                    // The -103 code maps to status 3 with the shared no-record message.
                    ResultCode = 3;
                    ResultMessage = "No record found!!!";
                }
                else if (CheckItemId == -101)
                {
                    // A -101 duplicate title maps to status 0, which keeps it apart from the -1 of
                    // a genuine save error.
                    ResultCode = 0;
                    ResultMessage = "Title already exist";
                }
                else
                {
                    // Any remaining non-positive id, such as 0 or -1, is a failure, and the posted
                    // Id again picks save or update wording.
                    if (CheckItemMaster.Id <= 0)
                    {
                        ResultMessage = "Error in Saving";
                    }
                    else
                    {
                        ResultMessage = "Error in Updation";
                    }
                    ResultCode = -1;
                }
                // Data carries CheckItemId in every branch, so the client also receives the raw
                // code, such as -101, alongside the mapped status.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckItemId)),
                    StatusCode = ResultCode,
                    StatusMessage = ResultMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Deletes a check item only after IsReffered reports that nothing references it; a
        /// referenced item never reaches DeleteCheckItemMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteCheckItemMaster()
        {
            try
            {
                CheckItemMaster CheckItemMaster;
                string JsonData = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    JsonData = await sr.ReadToEndAsync();
                }
                CheckItemMaster = JsonConvert.DeserializeObject<CheckItemMaster>(JsonData.ToString());
                // A referenced item gets status 0 with an encrypted -103 in Data and a message
                // that referral records cannot be deleted.
                var isReffered = await _CheckItemDB.IsReffered(CheckItemMaster);
                if (!isReffered)
                {
                    int ResultVal = 0;
                    string ResultMessage = string.Empty;
                    // The DB return code is remapped: a positive value stays, -101 becomes 3, and
                    // anything else becomes -1.
                    var Result = await _CheckItemDB.DeleteCheckItemMaster(CheckItemMaster);
                    ResultVal = Result;
                    // For example, a DB result of -101 becomes 3, which is still above 0, so Data
                    // below carries an encrypted 3 while the message reads "No record found!!!".
                    if (ResultVal > 0)
                    {
                        ResultMessage = "Success";
                    }
                    else if (ResultVal == -101)
                    {
                        ResultVal = 3;
                        ResultMessage = "No record found!!!";
                    }
                    else
                    {
                        ResultVal = -1;
                        ResultMessage = "Error in Deleting";
                    }
                    return new CommonDataOut
                    {
                        Data = ResultVal > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultVal)) : null,
                        StatusCode = ResultVal,
                        StatusMessage = ResultMessage
                    };
                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        #region CheckItemImport
        /// <summary>
        /// Imports check points from an uploaded spreadsheet. The first form file is saved under
        /// the web root's upload folder, read into a DataSet and deleted from disk, then checked
        /// against row limits and import field rules, and only then passed to GetDataTableResult.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<CheckItemCheckPointValidFile> rowstobeImported = new List<CheckItemCheckPointValidFile>();
            string strbRes = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // With no uploaded file, dt stays an empty table, so the zero-row check below
                // answers "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    var folderName = Common.CommonUploadDirectory();
                    var phypath = hostingEnvironment.WebRootPath;
                    var newPath = Path.Combine(phypath, folderName);
                    var testfile = Request.Form.Files[0];
                    // The name used on disk comes from the Content-Disposition header with quotes
                    // trimmed, and Path.GetFileName drops any directory part.
                    var filename = Path.GetFileName(ContentDispositionHeaderValue.Parse(testfile.ContentDisposition).FileName.Trim('"'));
                    if (Common.ValidateDefaultExtension(filename))
                    {
                        var newCommon = new LordeFen.Core.Common.Common(strConnectionString, null);
                        // UploadImage is given testfile.FileName, while the existence check below
                        // uses the header-derived name; if nothing exists under that name, dt
                        // stays empty.
                        await newCommon.UploadImage(testfile.FileName, testfile, newPath);
                        var file = Path.Combine(newPath, filename);
                        var exists = System.IO.File.Exists(file);
                        if (exists)
                        {
                            // Only the first table becomes dt, but the whole DataSet still goes to
                            // ValidateImportFields and GetDataTableResult.
                            ds = ExportToExcelCommon.ReadExcelDataSet(file);
                            // The file is removed right after reading, so a parsed upload does not
                            // stay in the upload folder.
                            System.IO.File.Delete(file);
                            dt = ds.Tables[0];
                        }
                    }
                }
                // The 200-row cap is tested before emptiness; for example, 201 rows rejects the
                // file and 200 rows proceeds.
                if (dt.Rows.Count > 200)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Please Import 200 Record.In Sheet More then 200 record Found";
                    return commonDataOutObj;
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }

                // Loads from the database the import field definitions that ValidateImportFields
                // compares the sheet against.
                DataSet dsMaster = await _CheckItemDB.GetImportFieldMaster();
                DataSet dstemp = new DataSet();
                if (ds.Tables.Count > 0)
                {
                    // Messages from both checks are concatenated, and an empty string means the
                    // sheet passed every rule.
                    strbRes = ExportToExcelCommon.ValidateImportFields(dsMaster, ds);
                    strbRes += ValidateImportFile(dt);
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
                // Any text in strbRes is returned as the status message, so the user sees all
                // validation messages together.
                if (strbRes == "")
                {
                    // The task from GetDataTableResult is cast to the concrete tuple list type
                    // before it is awaited; a different runtime type throws InvalidCastException,
                    // which the catch below reports as "Error on loading".
                    List<Tuple<string, object, int, bool>> lstResult = await (Task<List<Tuple<string, object, int, bool>>>)_CheckItemDB.GetDataTableResult(ds, dt);
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstResult));
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = strbRes;
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                // Failures here differ from the other actions: they return "Error on loading" on
                // the same reply object rather than the generic administrator message.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion CheckItemImport

        /// <summary>
        /// Records an approver's decision by updating the status, remark and audit fields of one
        /// approval authority row matched by Id, then writing a timeline entry for the same entity.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateApproverStatusAndRemark()
        {
            try
            {
                CheckItemApprovalAuthorityEmployee CheckItemApprovalAuthorityemployee;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var JsonData = await sr.ReadToEndAsync();
                    CheckItemApprovalAuthorityemployee = JsonConvert.DeserializeObject<CheckItemApprovalAuthorityEmployee>(JsonData.ToString());
                }

                string sql = "update sSupport.tCheckItemApprovalAuthorityEmployee set StatusId = @rStatusId, Remark = @rRemark, UpdatedUserId = @rUpdatedUserId, UpdatedDateTime = @rUpdatedDateTime where Id = @rId";
                // Remark falls back to an empty string when null, and the user id and the local
                // timestamp, formatted to milliseconds, are sent as NVarChar text.
                var Result = await clConnObj.ExecuteDMLSQLAsync(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, CheckItemApprovalAuthorityemployee.Id.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, CheckItemApprovalAuthorityemployee.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, CheckItemApprovalAuthorityemployee.Remark?.ToString() ?? string.Empty),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.NVarChar, cUserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedDateTime", SqlDbType.NVarChar, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));

                // This runs after the update, so a timeline entry is added only when the update
                // did not throw.
                await _CheckItemDB.CreateapprovalauthoritiesTimelIne(CheckItemApprovalAuthorityemployee);

                // StatusCode is 1 whenever no exception occurred, even if the update matched no
                // row; the result of ExecuteDMLSQLAsync is returned in Data for the caller to
                // check.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = 1,
                    StatusMessage = ""
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Returns the approval timeline for the posted approval authority entity; as with the
        /// by-id fetch, only a null result gives status 3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckApprovalauthoritiesTimeLineList()
        {
            try
            {
                string JsonData = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    JsonData = await reader.ReadToEndAsync();
                }
                var obj = JsonConvert.DeserializeObject<CheckItemApprovalAuthorityEmployee>(JsonData.ToString());
                var lst = await _CheckItemDB.CheckApprovalauthoritiesTimeLineList(obj);
                return new CommonDataOut
                {
                    Data = lst != null
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst))
                        : null,
                    StatusCode = lst != null ? 1 : 3,
                    StatusMessage = lst != null
                        ? "Success"
                        : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };

        }
    }
}
