/*
 * Serves the sick leave request API. Each POST action reads its own JSON body, passes the values
 * to SickLeaveRequestDB or to the file helpers further down, and wraps the result in a
 * CommonDataOut. That object's Data holds the JSON result passed through
 * Common.EncryptAPIData_unicode. Exceptions are logged with Serilog and returned as a status 0
 * response, not as an HTTP error. The constructor sets the organisation id and the API-caller flag
 * once. Saving a new request moves its temporary upload folder into per-organisation, per-request
 * storage, and deleting a document removes both its database row and its stored file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Infrastructure.Component;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is a POST under api/v1/SickLeaveRequest/{action}, needs a Bearer token and runs
    /// through the DecryptAPIRequest filter. Actions take no parameters and read Request.Body
    /// themselves.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class SickLeaveRequestController : ControllerBase
    {
        #region Member Variables
        /// <summary>
        /// These options are passed unchanged to every data, helper and upload object the
        /// controller builds, so all of them share one set of connection strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strconnectionstring;
        private readonly IWebHostEnvironment env;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Connection string for the storage account used when uploads are set to Azure. It is read
        /// once from appSettings:StorageConnection.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Root folder for the 'Different Drive' upload setting. Files are stored as
        /// DocumentPath/{OrgId}/SickLeaveDocuments/{request id}/{file name}.
        /// </summary>
        public readonly string DocumentPath;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Organisation whose settings drive the special-character check and the
        /// upload-configuration lookup. It is set once in the constructor.
        /// </summary>
        public int cOrgId { get; set; }
        /// <summary>
        /// True when no session user profile exists. It makes GetSickLeaveRequestDocuments read the
        /// upload setting straight from the database instead of through the session-based helper.
        /// </summary>
        public bool IsSendByAPI { get; set; }
        #endregion

        #region Constructor
        public SickLeaveRequestController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strconnectionstring = strConnectionString;
            env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
            // Session callers take the organisation from their profile. API callers must send an
            // OrgId header, which Convert.ToInt32 parses, so a missing or non-numeric header makes
            // construction fail before any action runs.
            if (SecuritySession.UserProfile != null)
            {
                IsSendByAPI = false;
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            else
            {
                IsSendByAPI = true;
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
            }
        }
        #endregion

        #region Properties Declaration
        /// <summary>
        /// Each access builds a new SickLeaveRequestDB, so two calls within one action do not share
        /// a data object or its state.
        /// </summary>
        public SickLeaveRequestDB sickLeaveRequestDB { get { return new SickLeaveRequestDB(_strconnectionstring, _Configuration); } }
        private clConn clConnObj => new clConn(_strconnectionstring);
        /// <summary>
        /// A new upload controller is built on each use with this request's context. UploadFiles
        /// reads the StatusCode and TempFolder session keys after calling it, because its outcome
        /// is not taken from a return value.
        /// </summary>
        public CommonDocumentUploadController _CommonUploadObj => new CommonDocumentUploadController(env, _strconnectionstring, _context, _Configuration);
        private Helper helperObj => new Helper(_strconnectionstring);
        #endregion

        #region Dropdown
        /// <summary>
        /// Returns the doctor list for a store location. The body must be a JSON object with
        /// integer StoreLocationId and OrgId. A missing key throws inside the try and yields the
        /// generic failure response. A null list gives status 0 with no Data; any other list,
        /// including an empty one, gives status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDown()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                Dictionary<string, int> lAddParams = JsonConvert.DeserializeObject<Dictionary<string, int>>(sJSONData.ToString());

                int iStoreLocationId = Convert.ToInt32(lAddParams["StoreLocationId"]);
                int iorgid = Convert.ToInt32(lAddParams["OrgId"]);
                List<SelectListItem> lDoctorDropDown = await sickLeaveRequestDB.BindDoctorDropDownList(iStoreLocationId, iorgid);
                cdo = new CommonDataOut
                {
                    Data = lDoctorDropDown != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lDoctorDropDown)) : null,
                    StatusCode = lDoctorDropDown != null ? 1 : 0,
                    StatusMessage = lDoctorDropDown != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The catch logs and then jumps to ErrorRes. The success path returns just above
                // the label, so the generic failure response is only built after an exception.
                // Every action below that uses ErrorRes follows the same pattern.
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Takes the same body as LoadDoctorDropDown, but Data is filled even when the list is
        /// null. Json.NET then writes the text null before encryption, while StatusCode still drops
        /// to 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadValidationRequestTypeDropDown()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                Dictionary<string, int> lAddParams = JsonConvert.DeserializeObject<Dictionary<string, int>>(sJSONData.ToString());

                int iStoreLocationId = Convert.ToInt32(lAddParams["StoreLocationId"]);
                int iorgid = Convert.ToInt32(lAddParams["OrgId"]);
                List<SelectListItem> dValidationRequestType = await sickLeaveRequestDB.BindValidationRequestTypeMaster(iStoreLocationId, iorgid);
                cdo = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dValidationRequestType)),
                    StatusCode = dValidationRequestType != null ? 1 : 0,
                    StatusMessage = dValidationRequestType != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Needs only StoreLocationId in the body. The status is 1 whenever the lookup does not
        /// throw, so an empty list still reports Success. The failure text here is 'Please try
        /// again' instead of the administrator message used elsewhere.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDownLists()
        {
            CommonDataOut cdo;
            List<CommonIDTitle<long, string>> lDoctorDropDown = new List<CommonIDTitle<long, string>>();
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }

                Dictionary<string, int> lAddParams = JsonConvert.DeserializeObject<Dictionary<string, int>>(sJSONData.ToString());

                int iStoreLocationId = Convert.ToInt32(lAddParams["StoreLocationId"]);

                lDoctorDropDown = await sickLeaveRequestDB.LoadDoctorDropDownLists(iStoreLocationId);
                cdo = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lDoctorDropDown)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }

            return cdo;

        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return cdo;
        }
        /// <summary>
        /// The gender lookup takes no arguments. The body is still parsed as a dictionary of
        /// integers, so a body that is not valid JSON of that shape throws and yields the failure
        /// response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadGenderDropDown()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                Dictionary<string, int> lAddParams = JsonConvert.DeserializeObject<Dictionary<string, int>>(sJSONData.ToString());


                List<CommonIDTitle<int, string>> genderList = await sickLeaveRequestDB.BindGenderDropDownList();
                cdo = new CommonDataOut
                {
                    Data = genderList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(genderList)) : null,
                    StatusCode = genderList != null ? 1 : 0,
                    StatusMessage = genderList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Takes no body, like the department lookup below; neither reads anything from the
        /// request.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSickLeaveStatusDropDown()
        {
            CommonDataOut cdo;
            try
            {
                List<SelectListItem> status = await sickLeaveRequestDB.LoadSickLeaveStatusDropDown();
                cdo = new CommonDataOut
                {
                    Data = status != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)) : null,
                    StatusCode = status != null ? 1 : 0,
                    StatusMessage = status != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsDepartmentMaster()
        {
            CommonDataOut cdo;
            try
            {
                List<CommonIDTitle<int, string>> Department = await sickLeaveRequestDB.LoadDropDownsDepartmentMaster();
                cdo = new CommonDataOut
                {
                    Data = Department != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Department)) : null,
                    StatusCode = Department != null ? 1 : 0,
                    StatusMessage = Department != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        #endregion

        #region Methods
        /// <summary>
        /// List search. The whole body is deserialized into a SickLeaveRequest and used as the
        /// filter, and the returned DataSet is serialized with all its tables into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestGet()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestGet(dataIn);
                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        
        /// <summary>
        /// Same request and response shape as SickLeaveRequestGet, but it calls
        /// SickLeaveRequestUpdateGet on the data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestUpdateGet()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestUpdateGet(dataIn);
                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// The body carries OrgId and LocationId as integers. The key is LocationId here, not
        /// StoreLocationId as in the dropdown actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobLoadReferralHospitalLists()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                Dictionary<string, int> dataIn = JsonConvert.DeserializeObject<Dictionary<string, int>>(sJSONData.ToString());

                int OrgId = Convert.ToInt32(dataIn["OrgId"]);
                int LocationId = Convert.ToInt32(dataIn["LocationId"]);

                DataSet ds = await sickLeaveRequestDB.MobLoadReferralHospitalLists(OrgId, LocationId);
                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Single-request lookup. The body is a SickLeaveRequest whose fields the data layer uses
        /// to pick the record; a null DataSet gives status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestGetbyId()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestGetbyId(dataIn);
                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Status 1 needs a DataSet whose first table has at least one row. A DataSet with no
        /// tables throws on Tables[0] and ends in the generic failure. Data is always filled, so a
        /// null DataSet is sent as encrypted null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestDelete()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestDelete(dataIn);
                cdo = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds != null && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Record deleted Successfully..!"
                                                    : "Error in Data deleting!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }

        /// <summary>
        /// Removes a file that was uploaded but not yet attached to a saved request, without
        /// touching any database row. DeletePhysicalFile chooses the path from ConfigurationTypeId.
        /// Any value other than 1, 2 or 3 resolves to FolderName/FileName under the organisation's
        /// SickLeaveDocuments folder. Success is reported whenever no exception is thrown,
        /// including when the file was already gone.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveTempFileDelete()
        {
            CommonDataOut cdo;
            try
            {

                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequestDocument dataIn = JsonConvert.DeserializeObject<SickLeaveRequestDocument>(sJSONData.ToString());

                await DeletePhysicalFile(dataIn);
                cdo = new CommonDataOut
                {
                    Data = null,
                    StatusCode = 1,
                    StatusMessage = "Document deleted Successfully!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// The database row is removed first. The stored file is deleted only when the first cell
        /// of the first table is the text 1, so a failed row delete leaves the file in place. The
        /// response says Success with status 1 either way, so callers must read the returned
        /// DataSet to tell the cases apart.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestDocumentDelete()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequestDocument dataIn = JsonConvert.DeserializeObject<SickLeaveRequestDocument>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestDocumentDelete(dataIn);
                if (ds.Tables[0].Rows[0][0].ToString() == "1")
                {
                    await DeletePhysicalFile(dataIn);
                }
                cdo = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Document deleted Successfully!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Save path for the main form. Steps in order: validate, check special characters, save
        /// the row, move temp files for a new request, send two alerts, then build the response
        /// from the Result column.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestAddUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                SickLeaveRequest sickLeaveRequest;
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                sickLeaveRequest = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());
                var context = new ValidationContext(sickLeaveRequest, serviceProvider: null, items: null);
                var results = new List<ValidationResult>();
                // Data annotation attributes on SickLeaveRequest are checked for every property.
                // Only the first failing message is returned, with status -1 and no Data.
                if (!Validator.TryValidateObject(sickLeaveRequest, context, results, validateAllProperties: true))
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = results.First().ErrorMessage;
                    return commonDataOutObj;
                }

                // The organisation setting is text turned into a bool by Convert.ToBoolean, so it
                // must read True or False in any letter case, and null counts as false. When it is
                // false, Common.HasSpecialCharacters inspects the request, and a hit stops the
                // save with status -1.
                bool IsSpecialCharacterAllowInAttachment = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(cOrgId,
                        0, "Security.IsSpecialCharacterAllowInAttachment", (int)EnumList.PermissionCheckType.AllTab));
                if (!IsSpecialCharacterAllowInAttachment && Common.HasSpecialCharacters(sickLeaveRequest))
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Special characters are not allowed in input.";
                    return commonDataOutObj;
                }

                // The row is saved before any document or alert work. A later failure in those
                // steps returns the generic failure response but leaves the request saved.
                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestAddUpdate(sickLeaveRequest);
                // Result comes from the first row of the first table. A positive value is the
                // saved request's id, -300 maps to 'Please set the Prefix', and anything else is a
                // failed save. A DataSet without that row throws here, before any upload or alert.
                int resultId = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);

                // Only a new request (Id 0) saved with a positive Result has its temporary files
                // moved. For example, Result 42 sets Id to 42 and the files land under
                // SickLeaveDocuments/42. The upload's returned dictionary is not checked, so it
                // does not change this response.
                if (sickLeaveRequest.Id == 0 && Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]) > 0)
                {
                    sickLeaveRequest.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                    await UploadDocumentFile(sickLeaveRequest, null);
                }


                #region For SMS

                // The alert payload uses Result as the request id and the employee id as the user.
                // Both alerts below are sent for every save that reaches this point, whatever
                // Result holds.
                LordeFen.Core.Components.AlertBE.SMSPredefine Data = new LordeFen.Core.Components.AlertBE.SMSPredefine();
                Data.SickleaveRequestId = resultId;
                Data.ScriptType = "StoredProcedure";
                Data.UserId = sickLeaveRequest.EmployeeId;
                Data.OrgId = sickLeaveRequest.OrgId;

                LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationObj = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(_strconnectionstring, _Configuration, appSettingsProperties);
                await AlertNotificationObj.SendAlert((short)LordeFen.Core.Components.AlertBE.enumAlertModule.SickLeave, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);


                #endregion

                #region For Mail

                // The second alert goes to the SickLeaveApprovedRequest module with the same
                // payload. An exception from either alert comes after the row is saved and still
                // yields the generic failure response.
                await AlertNotificationObj.SendAlert((short)LordeFen.Core.Components.AlertBE.enumAlertModule.SickLeaveApprovedRequest, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);

                #endregion

                // StatusCode is 1 whenever a DataSet came back, even for a negative Result.
                // Clients must read StatusMessage or the Result column to know whether the save
                // worked.
                commonDataOutObj = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]) > 0 ? "Record saved Successfully..!" : 
                                    Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]) == -300 ? "Please set the Prefix" : "Error in Data Saving"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return commonDataOutObj;
        ErrorRes:
            commonDataOutObj = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOutObj;
        }
        /// <summary>
        /// The data layer returns a number. A positive value counts as success and is returned as
        /// Data; zero or less gives status 0 with no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChangeSickLeaveRequestStatus()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                var result = await sickLeaveRequestDB.ChangeStatusSickLeaveRequest(dataIn);
                cdo = new CommonDataOut
                {
                    Data = result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        #endregion


        #region Documents
        /// <summary>
        /// Multipart upload with two modes. When the form carries a positive sickleaveReqId, the
        /// first posted file is stored straight into that request's storage. Otherwise the posted
        /// files go to a temporary folder through CommonDocumentUploadController, and a list of the
        /// files found there is returned, each tagged with the temporary folder name.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                string TempFolderName = "";
                int q = 0;
                short OrgId = 0;
                int SickLeaveReqId = 0;
                Int64 CreateUserId = 0;
                List<IFormFile> files = new List<IFormFile>();
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        IFormFile file = Request.Form.Files[i];
                        files.Add(file);
                    }
                    // Form fields are read only when files were posted. With no files, every value
                    // keeps its default, SickLeaveReqId stays 0, and the temporary-folder path
                    // runs with an empty file list.
                    if (Request.Form.Count > 0)
                    {
                        TempFolderName = Convert.ToString(Request.Form["tempFolder"]);
                        q = Convert.ToInt32(Request.Form["q"]);
                        OrgId = Convert.ToInt16(Request.Form["orgId"]);
                        SickLeaveReqId = Convert.ToInt32(Request.Form["sickleaveReqId"]);
                        CreateUserId = Convert.ToInt64(Request.Form["createUserId"]);

                        // The form's orgId is copied into the OrgId request header, so any object
                        // built later in this request that reads that header sees the form value.
                        _context.HttpContext.Request.Headers["OrgId"] = Request.Form["orgId"];
                    }
                }
                if (SickLeaveReqId > 0)
                {
                    SickLeaveRequest sickLeaveRequest = new SickLeaveRequest();
                    sickLeaveRequest.OrgId = OrgId;
                    sickLeaveRequest.Id = SickLeaveReqId;
                    sickLeaveRequest.UserId = CreateUserId;
                    // Only files[0] is stored in this mode. UploadDocumentFile reports through its
                    // Id entry, and any value but 1 returns status 0 with its Tempvalue text as
                    // the message.
                    var uploadResult = await UploadDocumentFile(sickLeaveRequest, files[0]);
                    if (uploadResult["Id"] != "1")
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false)), StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] };
                    }
                    CommonDataOut cdo = new CommonDataOut();
                    cdo.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new object[0]));
                    cdo.StatusCode = 1;
                    cdo.StatusMessage = "Success";

                    return cdo;
                }
                // The upload helper's outcome is read back from the session keys below, not from
                // what this call returns.
                await _CommonUploadObj.UploadDocument(0, q, TempFolderName, "", "", "", "", false, "", files, 0, 0);
                // A missing StatusCode session entry means success and is read as 200. A stored
                // value is removed so it does not carry into the next upload in the same session.
                // A non-200 value becomes the response's StatusCode.
                string StatusCode = _context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                {
                    if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                    {
                        _context.HttpContext.Session.Remove("StatusCode");
                    }
                }
                if (StatusCode != "200")
                {
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)),
                        StatusCode = Convert.ToInt32(StatusCode),
                        StatusMessage = "Something went wrong"
                    };
                }
                // The TempFolder session value is comma separated. The first part is the directory
                // to list and the second is the folder name copied into each returned document.
                // For example, '/tmp/ab12,ab12' lists /tmp/ab12, and a file note.pdf there becomes
                // FileName note.pdf with FolderName ab12.
                var arrTempFolderName = _context.HttpContext.Session.GetString("TempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                var files1 = System.IO.Directory.GetFiles(arrTempFolderName[0]);
                List<SickLeaveRequestDocument> sickLeaveRequestdocumentsForUpload = new();
                foreach (string file in files1)
                {
                    // Splitting on both slash kinds keeps only the last segment, so the name comes
                    // out the same for Windows and Unix style paths.
                    var file1 = file.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    sickLeaveRequestdocumentsForUpload.Add(new SickLeaveRequestDocument() { FileName = file1[file1.Length - 1], OrgId = OrgId, FolderName = arrTempFolderName[1] });
                }
                // The session entry is cleared before returning. An empty folder gives status -102
                // with 'Error in uploading document'.
                _context.HttpContext.Session.Remove("TempFolder");
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sickLeaveRequestdocumentsForUpload)),
                    StatusCode = sickLeaveRequestdocumentsForUpload.Count > 0 ? 1 : -102,
                    StatusMessage = sickLeaveRequestdocumentsForUpload.Count > 0 ? "Success" : "Error in uploading document",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)),
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }

        }
        /// <summary>
        /// API callers read Utility.UploadConfiguration for cOrgId straight from the database;
        /// session callers read it through ConfigurationHelper. The value is passed to the data
        /// layer with the ids. The body is a dictionary of strings here, so both ids arrive as text
        /// and Convert.ToInt32 fails on anything that is not a whole number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSickLeaveRequestDocuments()
        {
            CommonDataOut cdo;
            try
            {
                string UploadConfiguration = "";
                if (IsSendByAPI)
                    UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId,
                        0, "Utility.UploadConfiguration", (int)EnumList.PermissionCheckType.AllTab);
                else
                    UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                Dictionary<string, string> lAddParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(sJSONData);


                int iSickLeaveReqId = Convert.ToInt32(lAddParams["SickLeaveReqId"]);
                int iOrgId = Convert.ToInt32(lAddParams["OrgId"]);

                DataSet ds = await sickLeaveRequestDB.GetSickLeaveDocuments(iSickLeaveReqId, iOrgId, UploadConfiguration);
                // Status 1 needs at least one row in the first table. A DataSet with no tables
                // throws and gives the failure response.
                cdo = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds != null && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }

        /// <summary>
        /// The body is a SickLeaveRequestLog used as the filter. A null list gives status 0, and an
        /// empty list still gives status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSickLeaveRequestLogs()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequestLog dataIn = JsonConvert.DeserializeObject<SickLeaveRequestLog>(sJSONData.ToString());

                List<SickLeaveRequestLog> lLog = await sickLeaveRequestDB.GetSickLeaveLogs(dataIn);
                cdo = new CommonDataOut
                {
                    Data = lLog != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lLog)) : null,
                    StatusCode = lLog != null ? 1 : 0,
                    StatusMessage = lLog != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        /// <summary>
        /// Stores documents for a saved request and records each one through
        /// sSupport.pSickLeaveDocumentAddUpdate. With formFile null, TempFolderName names a folder
        /// under wwwroot/Content/{OrgId}/SickLeaveDocuments and every file in it is moved into
        /// storage; with a formFile, that single file is stored. The returned Id is 1 on success,
        /// -2 for a rejected path or a storage error, and -3 when there is nothing to process, each
        /// with a matching Tempvalue.
        /// </summary>
        private async Task<Dictionary<string, string>> UploadDocumentFile(SickLeaveRequest sickleaveRequest, IFormFile formFile)
        {
            // For a direct upload, the file name fills TempFolderName only so that the emptiness
            // check below passes; it is never used as a folder in that mode.
            if (formFile != null)
                sickleaveRequest.TempFolderName = formFile.FileName;
            if (!string.IsNullOrWhiteSpace(sickleaveRequest.TempFolderName))
            {
                string[] ss = new string[0];
                if (formFile == null)
                {
                    // The temp name is resolved inside the organisation's SickLeaveDocuments
                    // folder and rejected with -2 if it lands outside it, for example a
                    // TempFolderName of ../../x. From here on TempFolderName holds the full path,
                    // and the cleanup steps below delete that path.
                    string tempBaseFolder = Path.Combine(env.WebRootPath, "Content", sickleaveRequest.OrgId.ToString(), "SickLeaveDocuments");
                    sickleaveRequest.TempFolderName = Path.Combine(tempBaseFolder, sickleaveRequest.TempFolderName);
                    if (!IsPathInside(tempBaseFolder, sickleaveRequest.TempFolderName))
                        return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                    // Directory.GetFiles lists only top-level files and throws if the folder does
                    // not exist. That throw happens outside the try below, so it reaches the
                    // calling action.
                    ss = Directory.GetFiles(sickleaveRequest.TempFolderName);
                }
                Helper helperObj = new Helper(_strconnectionstring);

                // The storage target is an organisation setting. Null or 'Local Drive' uses the
                // web root's Content folder, 'Different Drive' uses DocumentPath, and 'Azure' uses
                // blob storage. Any other value matches no branch, stores nothing and still
                // reaches the success return.
                var uploadConfiguration = helperObj.GetUserConfigurationValueDirect(Convert.ToInt32(sickleaveRequest.OrgId),
                    0, "Utility.UploadConfiguration", (int)EnumList.PermissionCheckType.AllTab);
                try
                {
                    string Mpath = "";
                    string Filepath = "";
                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (var FilePath in ss)
                            {
                                string filpath = FilePath.ToString();
                                var fname = Path.GetFileName(filpath);
                                // Mpath is rebuilt from scratch for each file. With WebRootPath
                                // /www, OrgId 5 and Id 42, it grows to /www/Content/5/, then
                                // /www/Content/5//SickLeaveDocuments//, then
                                // /www/Content/5//SickLeaveDocuments//42/. Each level is created
                                // if it does not exist yet.
                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                    Mpath = env.WebRootPath + "/Content/";
                                else
                                    Mpath = DocumentPath + "/";

                                Mpath = Mpath + sickleaveRequest.OrgId.ToString();
                                if (!Directory.Exists(Mpath))
                                {
                                    Directory.CreateDirectory(Mpath);
                                    Mpath = Mpath + "/";
                                }
                                else
                                {
                                    Mpath = Mpath + "/";
                                }
                                Mpath = Mpath + "/SickLeaveDocuments/";
                                if (!Directory.Exists(Mpath))
                                {
                                    Directory.CreateDirectory(Mpath);
                                    Mpath = Mpath + "/";
                                }
                                else
                                {
                                    Mpath = Mpath + "/";
                                }
                                Mpath = Mpath + sickleaveRequest.Id.ToString();
                                if (!Directory.Exists(Mpath))
                                {
                                    Directory.CreateDirectory(Mpath);
                                    Mpath = Mpath + "/";
                                }
                                else
                                {
                                    Mpath = Mpath + "/";
                                }
                                // If a file of the same name already exists, the copy is skipped,
                                // but a document row is still added for it. The source files stay
                                // in the temp folder until the whole folder is deleted at the end.
                                if (!System.IO.File.Exists(Mpath + fname))
                                {
                                    System.IO.File.Copy(filpath, Mpath + fname);
                                }
                                // @rId is passed as 0 for every file. ConfigurationTypeId records
                                // where the file went: 2 for Different Drive and 1 otherwise.
                                // DeletePhysicalFile uses the same numbers to find the file again.
                                clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate", new SqlParameter[]{

                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, 0),
                                                    clConnObj.GetSqlParam("@rSickLeaveReqId",SqlDbType.Int,sickleaveRequest.Id),
                                                    clConnObj.GetSqlParam("@rFileName",SqlDbType.NVarChar,fname),
                                                    clConnObj.GetSqlParam("@rConfigurationTypeId",SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,"false"),
                                                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, sickleaveRequest.UserId.ToString()),
                                });
                            }
                        }
                        else
                        {
                            // Path.GetFileName strips any folder part from the client's file name,
                            // so the file lands directly in the request folder.
                            string fname = Path.GetFileName(formFile.FileName);
                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                Mpath = env.WebRootPath + "/Content/";
                            else
                                Mpath = DocumentPath + "/";

                            Mpath = Mpath + sickleaveRequest.OrgId.ToString();
                            if (!Directory.Exists(Mpath))
                            {
                                Directory.CreateDirectory(Mpath);
                                Mpath = Mpath + "/";
                            }
                            else
                            {
                                Mpath = Mpath + "/";
                            }
                            Mpath = Mpath + "/SickLeaveDocuments/";
                            if (!Directory.Exists(Mpath))
                            {
                                Directory.CreateDirectory(Mpath);
                                Mpath = Mpath + "/";
                            }
                            else
                            {
                                Mpath = Mpath + "/";
                            }
                            Mpath = Mpath + sickleaveRequest.Id.ToString();
                            if (!Directory.Exists(Mpath))
                            {
                                Directory.CreateDirectory(Mpath);
                                Mpath = Mpath + "/";
                            }
                            else
                            {
                                Mpath = Mpath + "/";
                            }
                            
                            // FileMode.Create overwrites a file of the same name, whereas the
                            // temp-folder branch skips existing files.
                            using (FileStream stream = new(Mpath + fname, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }
                            clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate", new SqlParameter[]{

                                        clConnObj.GetSqlParam("@rId",SqlDbType.Int, 0),
                                        clConnObj.GetSqlParam("@rSickLeaveReqId",SqlDbType.Int,sickleaveRequest.Id),
                                        clConnObj.GetSqlParam("@rFileName",SqlDbType.NVarChar,fname),
                                        clConnObj.GetSqlParam("@rConfigurationTypeId",SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,"false"),
                                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, sickleaveRequest.UserId.ToString()),
                            });
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // The container is created if missing before either Azure branch runs.
                        // Blobs are named Content/{OrgId}/SickLeaveDocuments/{Id}/{file name}, the
                        // same layout as local storage.
                        var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        var blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        if (formFile == null)
                        {
                            foreach (var filepath in ss)
                            {
                                string fname = Path.GetFileName(filepath);
                                Filepath = "Content/" + sickleaveRequest.OrgId.ToString() + "/SickLeaveDocuments/" + sickleaveRequest.Id.ToString() + "/" + Path.GetFileName(filepath);

                                // Each temp file is wrapped in a FormFile over its open stream so
                                // AzureStorageProvider.UploadFile can take it, with Filepath as
                                // the blob name. The stream stays open until that upload has been
                                // awaited.
                                using (var stream = System.IO.File.Open(filepath, FileMode.Open))
                                {
                                    var formFileAzure = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(filepath));
                                    await AzureStorageProvider.UploadFile(formFileAzure, Filepath);
                                }
                                clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate", new SqlParameter[]{

                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, 0),
                                                    clConnObj.GetSqlParam("@rSickLeaveReqId",SqlDbType.Int,sickleaveRequest.Id),
                                                    clConnObj.GetSqlParam("@rFileName",SqlDbType.NVarChar,fname),
                                                    clConnObj.GetSqlParam("@rConfigurationTypeId",SqlDbType.Int,3),
                                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,"false"),
                                                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, sickleaveRequest.UserId.ToString()),
                                    });
                            }
                        }
                        else
                        {
                            string fname = Path.GetFileName(formFile.FileName);
                            Filepath = "Content/" + sickleaveRequest.OrgId.ToString() + "/SickLeaveDocuments/" + sickleaveRequest.Id.ToString() + "/" + Path.GetFileName(formFile.FileName);
                            // A direct upload streams to a block blob in the container opened
                            // above instead of going through AzureStorageProvider. Both Azure
                            // branches record ConfigurationTypeId 3.
                            CloudBlockBlob blockBlob = container.GetBlockBlobReference(Filepath);
                            using (var stream = formFile.OpenReadStream())
                            {
                                await blockBlob.UploadFromStreamAsync(stream);
                            }
                            clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate", new SqlParameter[]{

                                        clConnObj.GetSqlParam("@rId",SqlDbType.Int, 0),
                                        clConnObj.GetSqlParam("@rSickLeaveReqId",SqlDbType.Int,sickleaveRequest.Id),
                                        clConnObj.GetSqlParam("@rFileName",SqlDbType.NVarChar,fname),
                                        clConnObj.GetSqlParam("@rConfigurationTypeId",SqlDbType.Int,3),
                                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,"false"),
                                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, sickleaveRequest.UserId.ToString()),
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    // On any storage or database error the temp folder is also deleted, so all its
                    // files are gone even if only some were stored. The caller gets Id -2.
                    if (formFile == null && Directory.Exists(sickleaveRequest.TempFolderName))
                        Directory.Delete(sickleaveRequest.TempFolderName, true);
                    return new Dictionary<string, string> { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                }

                // Success also removes the temp folder and everything in it. In direct-upload mode
                // the formFile check skips this, since TempFolderName is only a file name there.
                if (formFile == null && Directory.Exists(sickleaveRequest.TempFolderName))
                    Directory.Delete(sickleaveRequest.TempFolderName, true);
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Success" } };
            }
            // Reached when neither a temp folder name nor a file was given, for example a new
            // request saved with an empty TempFolderName.
            return new Dictionary<string, string> { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };
        }

        /// <summary>
        /// Deletes a document's stored file, choosing the location from ConfigurationTypeId. 3
        /// means blob storage, 1 and 2 mean the request folder on disk, and any other value means a
        /// file still in a temporary upload folder. Errors are logged and rethrown, so callers
        /// answer with their failure response.
        /// </summary>
        private async Task DeletePhysicalFile(SickLeaveRequestDocument sickLeaveRequestdocument)
        {
            try
            {
                if (sickLeaveRequestdocument.ConfigurationTypeId == 3)
                {
                    var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                    // Only the last path segment of FileName is kept, so the blob name stays under
                    // the request's own SickLeaveDocuments folder.
                    var filename = Path.GetFileName(sickLeaveRequestdocument.FileName);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                    container.CreateIfNotExists();
                    var filePathDB = sickLeaveRequestdocument.OrgId.ToString();
                    AzureStorageProvider.DeleteFile("Content/" + filePathDB + "/SickLeaveDocuments/" + sickLeaveRequestdocument.SickLeaveReqId.ToString() + "/" + filename);
                    return;
                }
                else if (sickLeaveRequestdocument.ConfigurationTypeId == 1 || sickLeaveRequestdocument.ConfigurationTypeId == 2)
                {
                    await Task.Run(() =>
                    {
                        // For type 2, the DocumentPath folder is used only when the file exists
                        // there; otherwise the web root copy is tried. IsPathInside keeps a
                        // FileName with .. segments from reaching outside the chosen request
                        // folder. A missing file is not treated as an error.
                        var baseFolder = Path.Combine(env.WebRootPath, "Content", sickLeaveRequestdocument.OrgId.ToString(), "SickLeaveDocuments", sickLeaveRequestdocument.SickLeaveReqId.ToString());
                        var driveFolder = Path.Combine(DocumentPath + "/", sickLeaveRequestdocument.OrgId.ToString(), "SickLeaveDocuments", sickLeaveRequestdocument.SickLeaveReqId.ToString());
                        if (sickLeaveRequestdocument.ConfigurationTypeId == 2 && System.IO.File.Exists(Path.Combine(driveFolder, sickLeaveRequestdocument.FileName)))
                            baseFolder = driveFolder;
                        var path = Path.Combine(baseFolder, sickLeaveRequestdocument.FileName);
                        if (IsPathInside(baseFolder, path) && System.IO.File.Exists(path))
                            System.IO.File.Delete(path); // delete from storage location 
                    });
                    return;
                }

                await Task.Run(() =>
                {
                    // Temporary files sit at SickLeaveDocuments/{FolderName}/{FileName} with no
                    // request id. The containment check is against the organisation's
                    // SickLeaveDocuments folder, so FolderName may be any subfolder of it.
                    var baseFolder = Path.Combine(env.WebRootPath, "Content", sickLeaveRequestdocument.OrgId.ToString(), "SickLeaveDocuments");
                    var path = Path.Combine(baseFolder, sickLeaveRequestdocument.FolderName, sickLeaveRequestdocument.FileName);
                    if (IsPathInside(baseFolder, path) && System.IO.File.Exists(path))
                        System.IO.File.Delete(path); // delete from storage location 
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks, ignoring case, that path starts with
        /// the base plus one separator. For base /www/Content/5/SickLeaveDocuments, the path
        /// .../SickLeaveDocuments/ab12/a.pdf passes. The path .../SickLeaveDocuments/../6/a.pdf
        /// resolves to /www/Content/5/6/a.pdf and fails. The sibling .../SickLeaveDocumentsOld
        /// fails because of the added separator. The base folder itself also fails, since its full
        /// path lacks the trailing separator.
        /// </summary>
        private static bool IsPathInside(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region[Get Sick Leave Requested for Dashboard]
        /// <summary>
        /// Dashboard version of the list search. The body is a SickLeaveRequest filter, and the
        /// DataSet from SickLeaveRequestGetforDashboard is returned whole.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestGetforDashboard()
        {
            CommonDataOut cdo;
            try
            {
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                SickLeaveRequest dataIn = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestGetforDashboard(dataIn);
                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }
        #endregion


        #region[Sick Leave Request Registration]
        /// <summary>
        /// Follows the steps of SickLeaveRequestAddUpdate: it moves temp files for a new request
        /// and sends the same two alerts. It skips the data annotation and special-character
        /// checks, and reports status 1 with Success whenever a DataSet comes back, whatever its
        /// Result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SickLeaveRequestRegistrationAddUpdate()
        {
            CommonDataOut cdo;
            try
            {
                SickLeaveRequest sickLeaveRequest;
                string sJSONData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    sJSONData = await reader.ReadToEndAsync();
                }
                sickLeaveRequest = JsonConvert.DeserializeObject<SickLeaveRequest>(sJSONData.ToString());

                DataSet ds = await sickLeaveRequestDB.SickLeaveRequestRegistrationAddUpdate(sickLeaveRequest);
                // A DataSet without a first-table row throws here, before any upload or alert, and
                // gives the failure response.
                int resultId = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);

                // As in the main save, only Id 0 with a positive Result takes the new id and moves
                // the temp folder's files. The upload's returned dictionary is not checked.
                if (sickLeaveRequest.Id == 0 && Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]) > 0)
                {
                    sickLeaveRequest.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                    await UploadDocumentFile(sickLeaveRequest, null);
                }


                #region For SMS

                LordeFen.Core.Components.AlertBE.SMSPredefine Data = new LordeFen.Core.Components.AlertBE.SMSPredefine();
                Data.SickleaveRequestId = resultId; 
                Data.ScriptType = "StoredProcedure";
                Data.UserId = sickLeaveRequest.EmployeeId; 
                Data.OrgId = sickLeaveRequest.OrgId;

                LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationObj = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(_strconnectionstring, _Configuration, appSettingsProperties);
                // Both alerts are sent with the Result value as the request id after every save
                // that gets this far. An alert exception returns the failure response even though
                // the row is already saved.
                await AlertNotificationObj.SendAlert((short)LordeFen.Core.Components.AlertBE.enumAlertModule.SickLeave, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);


                #endregion

                #region For Mail

                await AlertNotificationObj.SendAlert((short)LordeFen.Core.Components.AlertBE.enumAlertModule.SickLeaveApprovedRequest, Data, sickLeaveRequest.OrgId, sickLeaveRequest.EmployeeId);

                #endregion

              

                cdo = new CommonDataOut
                {
                    Data = ds != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds != null ? 1 : 0,
                    StatusMessage = ds != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorRes;
            }
            return cdo;
        ErrorRes:
            cdo = new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return cdo;
        }

        #endregion
    }
}
