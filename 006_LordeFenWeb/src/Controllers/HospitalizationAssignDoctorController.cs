/*
 * Exposes HTTP POST endpoints for mappings that tie a doctor employee to hospitalization
 * assignment categories. They list and save those mappings, load them in bulk, and look up assign
 * sub-types, employees and dropdown data. Each handler reads the raw request body as JSON and
 * deserializes it into a request type. It then calls a freshly built HospitalizationAssignDoctorDB
 * and wraps the outcome in CommonDataOut, with StatusCode 1 for success and 0 otherwise. Most
 * handlers encrypt the serialized result with Common.EncryptAPIData_unicode; the bulk handlers
 * return a plain JSON per-row summary. Every handler catches exceptions, logs them through Serilog
 * and falls back to a fixed failure message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Asp.Versioning;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;
using System.Data.Common;
using System.Reflection;
using HospitalizationAssignDoctor = LordeFen.Core.Business.Support.ClaimIntimationBE.HospitalzationAssignDoctor;
using LordeFen.SessionHelper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached as api/v{version}/HospitalizationAssignDoctor/{MethodName}, with 1.0 as
    /// the declared version, and every call needs a bearer token. The DecryptAPIRequest filter runs
    /// before each action, so the handlers read whatever body it leaves behind.
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController, ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    public class HospitalizationAssignDoctorController : ControllerBase
    {
        /// <summary>
        /// Connection-string options handed to every HospitalizationAssignDoctorDB, clConn, Helper
        /// and CommonDocumentUploadController that the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Hosting environment, kept only to pass into CommonDocumentUploadController.
        /// </summary>
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Accessor used by the constructor to read the OrgId header when no session profile
        /// exists, and passed on to CommonDocumentUploadController.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Configuration source for the two appSettings values below; it is also passed to the DB
        /// and upload objects.
        /// </summary>
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Read once at construction from appSettings:StorageConnection; the IConfiguration indexer
        /// yields null when the key is absent.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Read once at construction from appSettings:DocumentPath, with the same null result when
        /// the key is missing.
        /// </summary>
        public readonly string DocumentPath;
        private readonly IOptions<AppSettings> appSettingsProperties;

        /// <summary>
        /// Caller's organization id, fixed in the constructor from either the session profile or
        /// the OrgId request header.
        /// </summary>
        public int cOrgId { get; set; } = 0;
        /// <summary>
        /// Records which source supplied cOrgId: false when a session profile exists, true when the
        /// value came from the request header.
        /// </summary>
        public bool IsSendByAPI { get; set; }

        /// <summary>
        /// Resolves the caller's organization at construction time, so any failure here happens
        /// before an action runs and no action-level catch can handle it.
        /// </summary>
        public HospitalizationAssignDoctorController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
            // A present session profile takes priority: the header is not read at all in that
            // case.
            if (SecuritySession.UserProfile != null)
            {
                IsSendByAPI = false;
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            else
            {
                IsSendByAPI = true;
                // A missing OrgId header yields an empty string, and a non-numeric value has the
                // same effect. Convert.ToInt32 throws FormatException on either, and construction
                // of the controller fails.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
            }
        }
        #region Properties  

        /// <summary>
        /// Expression-bodied, so every read creates a new HospitalizationAssignDoctorDB. No DB
        /// instance or state is shared between calls, even two calls inside one handler.
        /// </summary>
        public HospitalizationAssignDoctorDB hospitalizationAssignDoctorDB => new HospitalizationAssignDoctorDB(_strConnectionString, _Configuration);
        /// <summary>
        /// Also rebuilt on every read from the same connection-string options.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
        /// <summary>
        /// Builds the upload controller directly instead of through dependency injection. It reuses
        /// this controller's environment, options, accessor and configuration, and a new instance
        /// is made on each read.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj => new CommonDocumentUploadController(env, _strConnectionString, _context, _Configuration);

        /// <summary>
        /// Rebuilt on every read, like the other properties in this region.
        /// </summary>
        private Helper helperObj => new Helper(_strConnectionString);

        #endregion

        /// <summary>
        /// Returns the sub-types of one assign type. The body must deserialize to
        /// HospitalzationSearch, and only its AssignTypeId is passed to LoadAssignSubType.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AssignSubTypeRequestGet()
        {
            try
            {
                var jsonData = "";
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once in this handler.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                // A body of "null" or an empty body deserializes to null. The next line then
                // throws NullReferenceException, which ends in the generic failure response below.
                var data = JsonConvert.DeserializeObject<HospitalzationSearch>(jsonData.ToString());
                var result = await hospitalizationAssignDoctorDB.LoadAssignSubType(data.AssignTypeId);
                // Data is filled whenever the list is non-null, even when it is empty. For
                // example, an empty list returns encrypted "[]" with StatusCode 0 and "No record
                // found!!!". Three sub-types give the same encrypted payload shape with StatusCode
                // 1 and "Success". A null list leaves Data null.
                return new CommonDataOut { Data = result != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result !=null && result.Count > 0 ? 1 : 0, StatusMessage = result !=null && result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // Reached only after an exception; successful paths return inside the try.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact system administrator." };

        }

        /// <summary>
        /// Lists assignment mappings matching the filter fields of a HospitalizationAssignDoctor
        /// body, using HospitalizationAssignDoctorListGet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {

            // This default instance is replaced by the deserialized body before use.
            HospitalizationAssignDoctor hospitalzationSearch = new HospitalizationAssignDoctor();
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                hospitalzationSearch = JsonConvert.DeserializeObject<HospitalizationAssignDoctor>(jsonData);
                var result = await hospitalizationAssignDoctorDB.HospitalizationAssignDoctorListGet(hospitalzationSearch);
                // Unlike the sub-type handler, this reads result.Count without a null check. A
                // null list therefore throws and returns "Please try again" instead of "No record
                // found!!!".
                return new CommonDataOut { Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Saves one mapping after four ordered checks. The first failing check decides the
        /// message; for example, OrgId 5 with AssignTypeId 0 returns "Assign Type is required."
        /// whatever the sub-type holds.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalzationAssignDoctorDataSave()
        {
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<HospitalizationAssignDoctor>(jsonData);

                // Null body case: deserializing "null" or an empty body gives null, and the
                // handler returns before any property access.
                if (data == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request data." };
                }

                if (data.OrgId <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Organization ID is required." };
                }

                if (data.AssignTypeId <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Assign Type is required." };
                }

                // Zero and negative IDs are both rejected; the valid range is 1 and above.
                if (data.AssignSubTypeId <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Assign Sub-Type is required." };
                }

                // The DB call returns a long. Any positive value counts as success and is itself
                // serialized and encrypted as Data; zero or a negative value yields "Insert/Update
                // failed."
                long result = await hospitalizationAssignDoctorDB.HospitalzationAssignDoctorAdd(data);
                return new CommonDataOut
                {
                    Data = result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "Insert/Update failed."
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "An unexpected error occurred. Please try again." };
        }

        /// <summary>
        /// Same DB call and response shape as GetSearchList. The body type is the same class,
        /// reached through its own name rather than the using alias.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchListByID()
        {
            try
            {
                var jsonData = "";
                // The empty instance is discarded when the deserialized body replaces it.
                HospitalzationAssignDoctor data = new HospitalzationAssignDoctor();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }

                data = JsonConvert.DeserializeObject<HospitalzationAssignDoctor>(jsonData);

                var result = await hospitalizationAssignDoctorDB.HospitalizationAssignDoctorListGet(data);
                return new CommonDataOut { Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }


        /// <summary>
        /// Processes many mapping rows in one request. Each record is checked, its employee code is
        /// resolved to an id, and a mapping is saved. Failures are recorded per row rather than
        /// aborting the whole upload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalzationAssignDoctorBulkUpload()
        {
            try
            {
                // The whole handler body sits inside the reader's using block, so the reader and
                // request body are disposed on every return path.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    var model = JsonConvert.DeserializeObject<BulkUploadRequest>(json);

                    // The null-conditional covers both a null model and null Records. An empty
                    // array is rejected too, with StatusCode 0.
                    if (model?.Records == null || !model.Records.Any())
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No records found in upload data."
                        };
                    }

                    // Collects one result per record in input order; the two counters always add
                    // up to the number of records processed.
                    var results = new List<BulkUploadResult>();
                    int successCount = 0;
                    int failCount = 0;

                    // The same OrgId and CreatedUserId from the request envelope apply to every
                    // record.
                    foreach (var record in model.Records)
                    {
                        // Row numbers start at 2: the record at index 0 reports row 2 and index 4
                        // reports row 6. Array.IndexOf compares references for this class, so each
                        // deserialized record finds its own position.
                        var result = new BulkUploadResult
                        {
                            RowNumber = Array.IndexOf(model.Records, record) + 2,
                            EmployeeCode = record.EmployeeCode,
                            AssignType = record.AssignTypeId.ToString(),
                            AssignSubType = record.AssignSubTypeId.ToString(),
                            Designation = record.DesignationId.ToString(),
                            StoreLocationId = record.StoreLocationId
                        };

                        try
                        {
                            // Validate required fields using IDs (not strings)
                            record.EmployeeCode = record.EmployeeCode?.Trim();

                            // Any one of these missing rejects the row. For example, AssignTypeId
                            // 2, AssignSubTypeId 0 and code "E1" fails with "Missing required
                            // fields".
                            if (
                               record.AssignTypeId <= 0 ||
                               record.AssignSubTypeId <= 0 ||
                               string.IsNullOrEmpty(record.EmployeeCode))
                            {
                                result.Status = "Failed";
                                result.Error = "Missing required fields";
                                failCount++;
                                // Added here because continue skips the shared results.Add at the
                                // end of the loop; each record is still added exactly once.
                                results.Add(result);
                                continue;
                            }

                            // Get employee ID from employee code
                            var employeeId = await hospitalizationAssignDoctorDB.GetEmployeeIdFromCode(record.EmployeeCode, model.OrgId, record.StoreLocationId);
                            // A non-positive id is treated as "not found", so the row fails
                            // without any save being attempted.
                            if (employeeId <= 0)
                            {
                                result.Status = "Failed";
                                result.Error = "Invalid employee code - employee not found";
                                failCount++;
                                results.Add(result);
                                continue;
                            }

                            // Save mapping using direct IDs
                            var mapping = new HospitalizationAssignDoctor
                            {
                                Id = 0,
                                OrgId = model.OrgId,
                                AssignTypeId = record.AssignTypeId,
                                AssignSubTypeId = record.AssignSubTypeId,
                                DoctorEmployeeId = employeeId,
                                DesignationId = record.DesignationId > 0 ? record.DesignationId : 0,
                                IsObsolete = false,
                                CreatedUserId = model.CreatedUserId,
                                UpdatedUserId = model.CreatedUserId
                            };

                            // Uses the same save method as the single-record
                            // HospitalzationAssignDoctorDataSave handler.
                            var saveResult = await hospitalizationAssignDoctorDB.HospitalzationAssignDoctorAdd(mapping);

                            // A return of 11 is reported as an existing record. This test must
                            // come before the positive check, because 11 is also greater than zero
                            // and would otherwise be counted as a success.
                            if (saveResult != null && saveResult == 11)
                            {
                                result.Status = "Failed";
                                result.Error = "Record already exists";
                                failCount++;
                            }
                            else if (saveResult != null && saveResult > 0)
                            {
                                result.Status = "Success";
                                result.EmployeeId = employeeId;
                                successCount++;
                            }
                            else
                            {
                                result.Status = "Failed";
                                result.Error = "Insertion failed";
                                failCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Status = "Failed";
                            result.Error = ex.Message;
                            failCount++;
                        }

                        // Reached by the save outcomes and by the catch, but not by the two
                        // early-failure paths, which add their result before continue.
                        results.Add(result);
                    }

                    // StatusCode is 1 whenever the loop finishes, even if every row failed.
                    // Callers must read Success and Failed from the summary. For example, three
                    // rows with one saved, one duplicate and one unknown code give Total 3,
                    // Success 1, Failed 2. The summary is returned as plain JSON, not encrypted.
                    return new CommonDataOut
                    {
                        Data = JsonConvert.SerializeObject(new
                        {
                            Total = model.Records.Length,
                            Success = successCount,
                            Failed = failCount,
                            Results = results
                        }),
                        StatusCode = 1,
                        StatusMessage = "Bulk upload processed"
                    };
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the per-row try, such as malformed JSON in the body.
                Log.Error(e, e.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "An unexpected error occurred during bulk upload." };
        }

        /// <summary>
        /// Looks up employees matching an EmployeeSearch body and returns the list as
        /// EmployeeSearch items.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetails()
        {
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<EmployeeSearch>(jsonData.ToString());

                List<EmployeeSearch> result = await hospitalizationAssignDoctorDB.GetEmployeeDetails(data);

                // Data is always encrypted, even for an empty list, so an empty match returns
                // encrypted "[]" with StatusCode 0. A null list throws and yields "Please try
                // again".
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #region V_V_U_Changes

        /// <summary>
        /// Behaves the same as AssignSubTypeRequestGet, including the null handling, and calls the
        /// same LoadAssignSubType method.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AssignSubTypeRequestGetNew()
        {
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<HospitalzationSearch>(jsonData.ToString());
                var result = await hospitalizationAssignDoctorDB.LoadAssignSubType(data.AssignTypeId);
                return new CommonDataOut { Data = result != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result != null && result.Count > 0 ? 1 : 0, StatusMessage = result != null && result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact system administrator." };

        }

        /// <summary>
        /// Same flow as GetSearchList, but queries through HospitalizationAssignDoctorListGetNew.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchListNew()
        {

            HospitalizationAssignDoctor hospitalzationSearch = new HospitalizationAssignDoctor();
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                hospitalzationSearch = JsonConvert.DeserializeObject<HospitalizationAssignDoctor>(jsonData);
                // The query is HospitalizationAssignDoctorListGetNew, so results follow that
                // method's filtering.
                var result = await hospitalizationAssignDoctorDB.HospitalizationAssignDoctorListGetNew(hospitalzationSearch);
                return new CommonDataOut { Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }
        /// <summary>
        /// Saves one mapping through HospitalzationAssignDoctorAddNew. It checks OrgId and
        /// DoctorEmployeeId instead of assign type and sub-type.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalzationAssignDoctorDataSaveNew()
        {
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<HospitalizationAssignDoctor>(jsonData);

                if (data == null)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request data." };
                }

                if (data.OrgId <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Organization ID is required." };
                }

                // The message names the employee code, but the check is on the numeric
                // DoctorEmployeeId. Callers must send the resolved id, not the code string.
                if (data.DoctorEmployeeId <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Employee Code is required." };
                }

                // Success rules are the same as the other save: any positive return is success and
                // is encrypted into Data.
                long result = await hospitalizationAssignDoctorDB.HospitalzationAssignDoctorAddNew(data);
                return new CommonDataOut
                {
                    Data = result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "Insert/Update failed."
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "An unexpected error occurred. Please try again." };
        }
        /// <summary>
        /// Same as GetSearchListByID, but queries through HospitalizationAssignDoctorListGetNew.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchListByIDNew()
        {
            try
            {
                var jsonData = "";
                HospitalzationAssignDoctor data = new HospitalzationAssignDoctor();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }

                data = JsonConvert.DeserializeObject<HospitalzationAssignDoctor>(jsonData);

                var result = await hospitalizationAssignDoctorDB.HospitalizationAssignDoctorListGetNew(data);
                return new CommonDataOut { Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null, StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }
        /// <summary>
        /// Bulk variant whose records carry business, sub-business, state, location, sub-location
        /// and organization IDs in place of assign type and sub-type. Saving goes through
        /// HospitalzationAssignDoctorAddNew; envelope handling, row numbering and counters match
        /// HospitalzationAssignDoctorBulkUpload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HospitalzationAssignDoctorBulkUploadNewTest()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    var model = JsonConvert.DeserializeObject<BulkUploadRequestNew>(json);

                    // Null model, null Records and an empty array all return StatusCode 0 before
                    // any row is touched.
                    if (model?.Records == null || !model.Records.Any())
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No records found in upload data."
                        };
                    }

                    var results = new List<BulkUploadResultNew1>();
                    int successCount = 0;
                    int failCount = 0;

                    foreach (var record in model.Records)
                    {
                        // IDs are echoed as text, so a missing ID shows as "0" in the result.
                        // StoreLocationId and DesignationId keep their numeric form.
                        var result = new BulkUploadResultNew1
                        {
                            RowNumber = Array.IndexOf(model.Records, record) + 2,
                            EmployeeCode = record.EmployeeCode,
                            Business = record.BusinessID.ToString(),
                            SubBusiness = record.SubBusinessID.ToString(),
                            Location = record.LocationId.ToString(),
                            SubLocation = record.SubLocationId.ToString(),
                            Organization = record.OrganizationId.ToString(),
                            State = record.StateID.ToString(),
                            StoreLocationId = record.StoreLocationId,
                            DesignationId = record.DesignationId
                        };

                        try
                        {
                            // Validate required fields using IDs (not strings)
                            record.EmployeeCode = record.EmployeeCode?.Trim();

                            if (
                               record.BusinessID <= 0 &&
                               record.SubBusinessID <= 0 &&
                               record.StateID <= 0 &&
                               record.LocationId <= 0 &&
                               record.SubLocationId <= 0 &&
                               record.OrganizationId <= 0 &&
                               string.IsNullOrEmpty(record.EmployeeCode))
                            {
                                result.Status = "Failed";
                                result.Error = "Missing required fields";
                                failCount++;
                                results.Add(result);
                                continue;
                            }

                            // Get employee ID from employee code
                            var employeeId = await hospitalizationAssignDoctorDB.GetEmployeeIdFromCode(record.EmployeeCode, model.OrgId, record.StoreLocationId);
                            // As in the first bulk handler, a non-positive id fails the row before
                            // any save.
                            if (employeeId <= 0)
                            {
                                result.Status = "Failed";
                                result.Error = "Invalid employee code - employee not found";
                                failCount++;
                                results.Add(result);
                                continue;
                            }

                            // Save mapping using direct IDs
                            var mapping = new HospitalizationAssignDoctor
                            {
                                Id = 0,
                                OrgId = model.OrgId,
                                BusinessId = record.BusinessID,
                                SubBusinessId = record.SubBusinessID,
                                StateId = record.StateID,
                                LocationId = record.LocationId,
                                SubLocationId = record.SubLocationId,
                                OrganizationId = record.OrganizationId,
                                DesignationId = record.DesignationId,
                                DoctorEmployeeId = employeeId,
                                IsObsolete = false,
                                CreatedUserId = model.CreatedUserId,
                                UpdatedUserId = model.CreatedUserId
                            };

                            // A return of 11 is checked before the positive test, for the same
                            // reason as in the first bulk handler.
                            var saveResult = await hospitalizationAssignDoctorDB.HospitalzationAssignDoctorAddNew(mapping);

                            if (saveResult != null && saveResult == 11)
                            {
                                result.Status = "Failed";
                                result.Error = "Record already exists";
                                failCount++;
                            }
                            else if (saveResult != null && saveResult > 0)
                            {
                                result.Status = "Success";
                                result.EmployeeId = employeeId;
                                successCount++;
                            }
                            else
                            {
                                result.Status = "Failed";
                                result.Error = "Insertion failed";
                                failCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            result.Status = "Failed";
                            result.Error = ex.Message;
                            failCount++;
                        }

                        results.Add(result);
                    }

                    // As with the first bulk handler, StatusCode is 1 once the loop ends, and the
                    // per-row outcome is read from the plain-JSON summary.
                    return new CommonDataOut
                    {
                        Data = JsonConvert.SerializeObject(new
                        {
                            Total = model.Records.Length,
                            Success = successCount,
                            Failed = failCount,
                            Results = results
                        }),
                        StatusCode = 1,
                        StatusMessage = "Bulk upload processed"
                    };
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "An unexpected error occurred during bulk upload." };
        }
        /// <summary>
        /// Same behavior as GetEmployeeDetails, including encrypting an empty list, and calls the
        /// same GetEmployeeDetails method.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetailsNew()
        {
            try
            {
                var jsonData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    jsonData = await sr.ReadToEndAsync();
                }
                var data = JsonConvert.DeserializeObject<EmployeeSearch>(jsonData.ToString());

                List<EmployeeSearch> result = await hospitalizationAssignDoctorDB.GetEmployeeDetails(data);

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = result.Count > 0 ? 1 : 0, StatusMessage = result.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the DataSet from BindDropDowns. StatusCode is decided by the first table alone:
        /// rows in table 0 give 1, even if other tables are empty. A DataSet with no tables throws
        /// on Tables[0] and falls to the catch.
        /// </summary>
        [HttpPost]
public async Task<CommonDataOut> BindEmployeeDetails()
{
    try
    {
        DataSet result = hospitalizationAssignDoctorDB.BindDropDowns();

        return new CommonDataOut
        {
            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
            StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
            StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
        };
    }
    catch (Exception e)
    {
        Log.Error(e, e.Message);
    }

    return new CommonDataOut
    {
        StatusCode = 0,
        StatusMessage = "Please try again"
    };
}
        /// <summary>
        /// Envelope for HospitalzationAssignDoctorBulkUpload. The handler reads OrgId,
        /// CreatedUserId and Records from it; the other properties bind from JSON when present.
        /// </summary>
        public class BulkUploadRequest
        {
            public int Id { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public string BeneficiaryName { get; set; }
            public string AssignTypeName { get; set; }
            public string AssignSubTypeName { get; set; }
            public string DesignationName { get; set; }
            public string NatureOfIllness { get; set; }
            public string AssignDoctor { get; set; }
            public bool IsObsolete { get; set; }
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
            public DateTime CreatedDateTime { get; set; }
            public long CreatedUserId { get; set; }
            public DateTime HospitalzationDate { get; set; }
            public DateTime UpdatedDateTime { get; set; }
            public long UpdatedUserId { get; set; }
            public long AssignSubTypeId { get; set; }
            public long AssignTypeId { get; set; }
            public long DoctorEmployeeId { get; set; }
            public long DesignationId { get; set; }
            public string TicketNumber { get; set; }
            /// <summary>
            /// One element per uploaded row. A null or empty array is rejected before processing.
            /// </summary>
            public BulkUploadRecord[] Records { get; set; }
            public int RowNumber { get; set; }
            public long EmployeeId { get; set; }
            public string AssignType { get; set; }
            public string AssignSubType { get; set; }
            public string Designation { get; set; }
            public string Status { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// One uploaded row. AssignTypeId, AssignSubTypeId and a non-blank EmployeeCode are
        /// required. DesignationId values of 0 or below are saved as 0, and StoreLocationId scopes
        /// the employee lookup.
        /// </summary>
        public class BulkUploadRecord
        {
            public long AssignTypeId { get; set; }
            public long AssignSubTypeId { get; set; }
            public string EmployeeCode { get; set; }
            public long DesignationId { get; set; }
            public long StoreLocationId { get; set; }
        }

        /// <summary>
        /// Per-row outcome returned in the bulk summary. Status is "Success" or "Failed"; Error is
        /// set only on failure and EmployeeId only on success.
        /// </summary>
        public class BulkUploadResult
        {
            public int RowNumber { get; set; }
            public string EmployeeCode { get; set; }
            public long EmployeeId { get; set; }
            public string AssignType { get; set; }
            public string AssignSubType { get; set; }
            public string Designation { get; set; }
            public long StoreLocationId { get; set; }
            public string Status { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Minimal employee shape of id, code and name.
        /// </summary>
        public class EmployeeMaster
        {
            public long Id { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
        }

        #endregion

        #region NEW ADD WITH OUT LOCALITY

        /// <summary>
        /// Envelope for HospitalzationAssignDoctorBulkUploadNewTest. It has the same fields as
        /// BulkUploadRequest except that Records holds BulkUploadRecordNew1 rows.
        /// </summary>
        public class BulkUploadRequestNew
        {
            public int Id { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public string BeneficiaryName { get; set; }
            public string AssignTypeName { get; set; }
            public string AssignSubTypeName { get; set; }
            public string DesignationName { get; set; }
            public string NatureOfIllness { get; set; }
            public string AssignDoctor { get; set; }
            public bool IsObsolete { get; set; }
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
            public DateTime CreatedDateTime { get; set; }
            public long CreatedUserId { get; set; }
            public DateTime HospitalzationDate { get; set; }
            public DateTime UpdatedDateTime { get; set; }
            public long UpdatedUserId { get; set; }
            public long AssignSubTypeId { get; set; }
            public long AssignTypeId { get; set; }
            public long DoctorEmployeeId { get; set; }
            public long DesignationId { get; set; }
            public string TicketNumber { get; set; }
            /// <summary>
            /// Rows in the location-based format; null or empty stops the upload with StatusCode 0.
            /// </summary>
            public BulkUploadRecordNew1[] Records { get; set; }
            public int RowNumber { get; set; }
            public long EmployeeId { get; set; }
            public string AssignType { get; set; }
            public string AssignSubType { get; set; }
            public string Designation { get; set; }
            public string Status { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Same shape as BulkUploadResult.
        /// </summary>
        public class BulkUploadResultNew
        {
            public int RowNumber { get; set; }
            public string EmployeeCode { get; set; }
            public long EmployeeId { get; set; }
            public string AssignType { get; set; }
            public string AssignSubType { get; set; }
            public string Designation { get; set; }
            public long StoreLocationId { get; set; }
            public string Status { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Same shape as EmployeeMaster.
        /// </summary>
        public class EmployeeMasterNew
        {
            public long Id { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
        }

        /// <summary>
        /// Per-row outcome for the location-based bulk upload. The handler fills the text fields
        /// Business, SubBusiness, Location, SubLocation, State and Organization from the row's IDs,
        /// plus StoreLocationId, DesignationId, Status, Error and, on success, EmployeeId.
        /// </summary>
        public class BulkUploadResultNew1
        {
            public int RowNumber { get; set; }
            public string EmployeeCode { get; set; }
            public long EmployeeId { get; set; }
            public long BusinessID { get; set; }
            public long SubBusinessID { get; set; }
            public long LocationId { get; set; }
            public long SubLocationId { get; set; }
            public long StateID { get; set; }
            public long OrganizationId { get; set; }
            public long DesignationId { get; set; }
            public string Business { get; set; }
            public string SubBusiness { get; set; }
            public string Location { get; set; }
            public string SubLocation { get; set; }
            public string State { get; set; }
            public string Organization { get; set; }
            public string Designation { get; set; }
            public long StoreLocationId { get; set; }
            public string Status { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// One location-based upload row. The handler uses the ID fields, EmployeeCode and
        /// StoreLocationId, while the text name fields bind from JSON when sent.
        /// </summary>
        public class BulkUploadRecordNew1
        {
            /// <summary>
            /// Copied into the mapping's BusinessId; the other ID fields map to the same-named
            /// mapping properties in the same way.
            /// </summary>
            public long BusinessID { get; set; }
            public long SubBusinessID { get; set; }
            public long LocationId { get; set; }
            public long SubLocationId { get; set; }
            public long StateID { get; set; }
            public long OrganizationId { get; set; }
            public long DesignationId { get; set; }
            public string EmployeeCode { get; set; }
            public long StoreLocationId { get; set; }
            public string Business { get; set; }
            public string SubBusiness { get; set; }
            public string Location { get; set; }
            public string SubLocation { get; set; }
            public string State { get; set; }
            public string Organization { get; set; }
            public string Designation { get; set; }
        }


        #endregion
    }
}
