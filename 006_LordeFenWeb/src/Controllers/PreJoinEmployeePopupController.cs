/*
 * Exposes versioned, bearer-authenticated POST endpoints for a pre-joining employee popup: lookup
 * lists for the dropdowns, and one save action that writes a new employee and its related records.
 * Each action returns a CommonDataOut whose Data is JSON encrypted by
 * Common.EncryptAPIData_unicode, with StatusCode 1 on success and 0 otherwise. The constructor
 * picks the database settings from the caller's organisation, and both data-access objects are
 * built from those settings. SaveData creates the employee row first and then passes the new id to
 * private helpers that write job, personal, communication, employment and family records in a
 * fixed order.
 */
using System;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System.Collections.Generic;
using System.IO;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v1.0/PreJoinEmployeePopup/{ActionName}, and every action requires a
    /// bearer token. DecryptAPIRequest runs before each action, so the request body an action reads
    /// is whatever that attribute leaves in place.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PreJoinEmployeePopupController : ControllerBase
    {
        /// <summary>
        /// Holds the connection settings for the caller's organisation, resolved once per
        /// controller instance in the constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        /// <summary>
        /// The organisation comes from the session profile when one exists. Otherwise it comes from
        /// the OrgId request header, which must hold an integer. If the header is missing or not a
        /// number, Int32.Parse throws and the controller cannot be constructed.
        /// </summary>
        public PreJoinEmployeePopupController(IOptions<ConnectionStrings> _strConnectionString
        , IHttpContextAccessor context, IConfiguration Configuration)
        {
            _Configuration = Configuration;
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]),_Configuration);
        }
        /// <summary>
        /// A new data-access object is created on every access, so each call gets a fresh instance
        /// that shares the same connection settings.
        /// </summary>
        public PreJoinEmployeePopupDB preJoinEmployeePopup => new PreJoinEmployeePopupDB(strConnectionString);
        public EmployeeDetailsDB employeeDetailsDB => new EmployeeDetailsDB(strConnectionString);

        /// <summary>
        /// Load Drop List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadEmployeeTypeGroupMasterDropDown()
        {
            // Any exception is logged and swallowed, and control falls through to the generic
            // failure result below. The caller therefore sees StatusCode 0 both for an empty list
            // and for an error, and only the message tells the two apart.
            try
            {
                var list = await preJoinEmployeePopup.LoadEmployeeTypeGroupMasterDropDown();
                // An empty list gives Data null and StatusCode 0. For example, three rows become
                // one encrypted JSON array string with StatusCode 1.
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Load Drop List Employee Type
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadEmployeeTypeMasterDropDown()
        {
            try
            {
                // Uses the same empty, success and error handling as the group dropdown above,
                // applied to the employee type list.
                var list = await preJoinEmployeePopup.LoadEmployeeTypeMasterDropDown();
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Load Drop List Employee Sub Type
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadEmployeeSubTypeMasterDropDown()
        {
            try
            {
                // Uses the same empty, success and error handling as the group dropdown above,
                // applied to the employee sub type list.
                var list = await preJoinEmployeePopup.LoadEmployeeSubTypeMasterDropDown();
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Changed Drop Employee Type
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ChangedEmployeeTypeDropDown()
        {
            try
            {
                string json;
                prejoin Data;
                // The raw body is read by hand instead of through model binding, and it must be
                // JSON that maps onto prejoin. Malformed JSON throws inside the try block and
                // returns the "Please try again" result.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    Data = JsonConvert.DeserializeObject<prejoin>(json);
                }
                // The deserialized filter is passed straight to the data layer, which returns the
                // dependent list for the chosen employee type.
                var list = await preJoinEmployeePopup.ChangedEmployeeTypeDropDown(Data);
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> ChangedEmployeeSubTypeDropDown()
        {
            try
            {
                string json;
                prejoin Data;
                // The body is parsed exactly as in ChangedEmployeeTypeDropDown, and the same
                // prejoin shape is passed on to the sub type query.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    Data = JsonConvert.DeserializeObject<prejoin>(json);
                }
                var list = await preJoinEmployeePopup.ChangedEmployeeSubTypeDropDown(Data);
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Load Drop List Designated Position
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadDesignatedPositionMaster()
        {
            try
            {
                // Uses the same encrypted-list response pattern as the other dropdown loaders.
                var list = await preJoinEmployeePopup.LoadDesignatedPositionMaster();
                var commonDataOut = new CommonDataOut()
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Save the data
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveData()
        {
            // Result stays 0 and Code stays empty unless the employee row is created, and both
            // values are echoed to the client.
            long Result = 0;
            string Code = "";
            try
            {
                EmployeeDetails employeeDetailsObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    employeeDetailsObject = JsonConvert.DeserializeObject<EmployeeDetails>(json);
                }
                // Dates on or before 1900-01-01 are raised to that date, so a value of 0001-01-01
                // is stored as 1900-01-01. The literal reads the same in day-first and month-first
                // cultures.
                if (employeeDetailsObject.DateOfBirth <= Convert.ToDateTime("01/01/1900"))
                {
                    employeeDetailsObject.DateOfBirth = Convert.ToDateTime("01/01/1900");
                }
                // Creates the employee under the session's organisation. A positive return value
                // is treated as the new employee id, and every later write depends on it.
                Result = await employeeDetailsDB.CreateEmployeeDetails(SecuritySession.UserProfile.OrgId, employeeDetailsObject);
                if (Result > 0)
                {
                   // The new id is copied back onto the request object before the temporary code
                   // is generated. The temporary code uses the OrgId that arrived in the request
                   // body, not the session's OrgId.
                   employeeDetailsObject.EmployeeId=Result;
                   Code= await employeeDetailsDB.SaveTemporaryCode(Result,employeeDetailsObject.OrgId);
                    // Each helper below catches and logs its own exceptions and returns a
                    // CommonDataOut that is not inspected here. A failure in one section therefore
                    // does not stop the following sections or change the reported result.
                    await CreateOrUpdateJobDetails(Result, employeeDetailsObject.EmployeeJobDetailsData);
                    // The medical date arrives encrypted and is decrypted before it is stored
                    // against the new employee.
                    employeeDetailsDB.SaveMedicalDate(Result, Common.DecryptAPIString_unicode(employeeDetailsObject.MedicalDate));
                    // Personal detail entries are written one at a time, in list order. If this
                    // list is null, the loop throws after the employee row already exists, and the
                    // outer catch returns StatusCode 0.
                    foreach (var item in employeeDetailsObject.EmployeePersonalDetailList)
                    {
                        await CreateOrUpdatePersonalDetails(Result, item);
                    }
                    await CreateOrUpdateCommunication(Result, employeeDetailsObject.EmployeeCommunicationData);
                    await CreateOrUpdateEmployment(Result, employeeDetailsObject.EmploymentHistoryDataList);
                    await CreateOrUpdateFamilyDetails(Result, employeeDetailsObject.EmployeeFamilyDetailsDataList);
                }
                // Data is always filled, even on failure. For example, a failed create encrypts
                // {"Result":0,"Code":""} and sends it with StatusCode 0.
                var commonDataOut = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new { Result,Code })),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Create Or Update JobDetails
        /// </summary>
        /// <param name="result"></param>
        /// <param name="employeeJobDetailsData"></param>
        /// <returns></returns>
        private async Task<CommonDataOut> CreateOrUpdateJobDetails(long result, EmployeeJobDetails employeeJobDetailsData)
        {
            // Each helper builds a response with the same shape as the public actions, so a
            // positive count or id becomes StatusCode 1.
            long Result = 0;
            try
            {
                // Stamps the new employee id onto the caller's job details object before saving. A
                // null object throws here, and the exception is caught and logged within this
                // method.
                employeeJobDetailsData.EmployeeId = result;
                var list = await employeeDetailsDB.ModifyEmployeeJobDetails(employeeJobDetailsData);
                Result = list;
                var commonDataOut = new CommonDataOut()
                {
                    Data = Result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Create Or Update PersonalDetails
        /// </summary>
        /// <param name="result"></param>
        /// <param name="employeeJobDetailsData"></param>
        /// <returns></returns>
        private async Task<CommonDataOut> CreateOrUpdatePersonalDetails(long result, EmployeePersonalDetail employeeJobDetailsData)
        {
            long Result = 0;
            try
            {
                // The same EmployeeId stamping is applied to each personal detail entry before it
                // is updated.
                employeeJobDetailsData.EmployeeId = result;
                var list = await employeeDetailsDB.UpdateEmployeePersonalDetails(employeeJobDetailsData);
                Result = list;
                var commonDataOut = new CommonDataOut()
                {
                    Data = Result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Create Or Update Communication
        /// </summary>
        /// <param name="result"></param>
        /// <param name="employeeJobDetailsData"></param>
        /// <returns></returns>
        private async Task<CommonDataOut> CreateOrUpdateCommunication(long result, EmployeeCommunication employeeJobDetailsData)
        {
            long Result = 0;
            try
            {
                // Unlike the job and personal sections, the employee id and the session's OrgId
                // are passed as separate arguments instead of being set on the object.
                var list = await employeeDetailsDB.CreateEmployeeCommunicationDetailsNew(SecuritySession.UserProfile.OrgId, result, employeeJobDetailsData);
                Result = list;
                var commonDataOut = new CommonDataOut()
                {
                    Data = Result > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Create Or Update Employment
        /// </summary>
        /// <param name="result"></param>
        /// <param name="employeeJobDetailsData"></param>
        /// <returns></returns>
        private async Task<CommonDataOut> CreateOrUpdateEmployment(long result, List<EmploymentHistory> employeeJobDetailsData)
        {
            try
            {
                // The whole employment history list is handed over in one call, keyed by the
                // session's OrgId and the new employee id.
                var list = await employeeDetailsDB.CreateEmploymentHistoryDetails(SecuritySession.UserProfile.OrgId, result, employeeJobDetailsData);
                var commonDataOut = new CommonDataOut()
                {
                    Data = list > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list > 0 ? 1 : 0,
                    StatusMessage = list > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Create Or Update FamilyDetails
        /// </summary>
        /// <param name="EmployeeId"></param>
        /// <param name="employeeFamilyDetailsObject"></param>
        private async Task<CommonDataOut> CreateOrUpdateFamilyDetails(long EmployeeId, List<EmployeeFamilyDetails> employeeFamilyDetailsObject)
        {

            try
            {
                // Builds a fresh list from the incoming family rows. A null or empty input still
                // leads to a call with an empty list.
                List<EmployeeFamilyDetails> Obj = new List<EmployeeFamilyDetails>();
                long Is = 0;
                if (employeeFamilyDetailsObject != null)
                {
                    if (employeeFamilyDetailsObject.Count > 0)
                    {
                        foreach (var item in employeeFamilyDetailsObject)
                        {
                            // Only the listed fields are copied. Every row is marked as updated by
                            // the session user and saved with IsActive false.
                            Obj.Add(new EmployeeFamilyDetails
                            {
                                Relationship = item.Relationship,
                                RelationshipId = item.RelationshipId,
                                Name = item.Name,
                                BloodGroup = item.BloodGroup,
                                BloodGroupId = item.BloodGroupId,
                                DateOfBirth = Convert.ToDateTime(item.DateOfBirth),
                                Age = Convert.ToString(DateTime.Now.Year - Convert.ToDateTime(item.DateOfBirth).Year - (Convert.ToDateTime(item.DateOfBirth).Date.AddYears(DateTime.Now.Year - Convert.ToDateTime(item.DateOfBirth).Year) > DateTime.Now.Date ? 1 : 0)),
                                GenderId = item.GenderId,
                                UpdatedUserId = SecuritySession.UserProfile.UserId,
                                IsActive = false
                            });
                        }
                    }
                }
                // The data layer's return value becomes the status: any positive value counts as
                // success.
                var list = await employeeDetailsDB.CreateEmployeeFamilyDetails(SecuritySession.UserProfile.OrgId, EmployeeId, Obj);
                Is = list;
                var commonDataOut = new CommonDataOut()
                {
                    Data = Is > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Is)) : null,
                    StatusCode = Is > 0 ? 1 : 0,
                    StatusMessage = Is > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception e)
            { Log.Error(e, e.Message); }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
