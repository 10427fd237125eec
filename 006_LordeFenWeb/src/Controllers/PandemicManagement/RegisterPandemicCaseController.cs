/*
 * Exposes pandemic case registration as versioned, bearer-authenticated POST actions. Each action
 * reads a JSON body, hands it to RegisterPandemicCaseDA and wraps the result in a CommonDataOut.
 * The constructor first picks the organisation, from the signed-in user's session profile or, when
 * there is none, from the OrgId request header, and swaps in that organisation's connection
 * strings. Every data-access, helper and upload object is built lazily from those strings
 * afterwards. Lookups return tables or objects, while save, submit and delete calls return a
 * number. Each action serializes its result, passes it through Common.EncryptAPIData_unicode and
 * reports StatusCode 1 or 0; any exception is logged and answered with StatusCode 0 and a "Please
 * try again" message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.PandemicManagementDA;
using LordeFen.Core.Business.Support.PandemicManagement;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Controllers.PandemicManagement
{
    /// <summary>
    /// Every action is reached by POST under a route built from the version, controller and action
    /// names, for example api/v1.0/RegisterPandemicCase/GetDoctorlist, and needs a valid Bearer
    /// token; DecryptAPIRequest is applied to every action as well.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RegisterPandemicCaseController : ControllerBase
    {
        /// <summary>
        /// Organisation id chosen in the constructor by the same rule that picks the connection
        /// strings.
        /// </summary>
        public int cOrgId;
        /// <summary>
        /// Static, so every controller instance reassigns this one shared value from
        /// appSettings:DocumentPath when it is constructed.
        /// </summary>
        public static string DocumentPath { get; private set; }
        /// <summary>
        /// Builds a fresh data-access object on each access, using the organisation-specific
        /// connection strings set in the constructor; each action makes one call through it.
        /// </summary>
        public RegisterPandemicCaseDA _registerPandemicCaseDA => new RegisterPandemicCaseDA(_strConnectionString);
        /// <summary>
        /// Starts as the injected default and is replaced in the constructor with the
        /// organisation's strings, so every lazily built dependency below sees the replacement.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        /// <summary>
        /// Built anew on each access from the organisation's connection strings, like the
        /// data-access property.
        /// </summary>
        Helper helperObj => new Helper(_strConnectionString);
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// The same accessor type is injected twice; _context is the one the constructor and the
        /// upload controller read.
        /// </summary>
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;
        /// <summary>
        /// Read from appSettings:StorageConnection at construction.
        /// </summary>
        private readonly string StorageConnection;


        /// <summary>
        /// Runs once per request, before any action, and fixes which organisation's database the
        /// whole request uses.
        /// </summary>
        public RegisterPandemicCaseController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IHttpContextAccessor accessor, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;
            // IConfiguration's indexer yields null for a missing key rather than throwing, so both
            // values may be null.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];

            // A missing OrgId header reads as an empty string, so the header path is taken only
            // when the header has a value and no session profile exists; with a profile, the
            // header is ignored. Example: header 12 with no profile picks org 12; header 12 with a
            // profile whose OrgId is 7 picks org 7.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header, and since this runs in the constructor
                // the request fails before any action is reached.
                _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _configuration);
                cOrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                // With neither a header nor a profile, this branch reads OrgId from a null profile
                // and throws, so construction fails.
                _strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
            }

        }

        /// <summary>
        /// Builds an upload controller on each access, sharing this request's organisation
        /// connection strings, environment and HTTP context.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload => new CommonDocumentUploadController(_webHostEnvironment, _strConnectionString, _context, _configuration);

        /// <summary>
        /// Built per access from the organisation's connection strings, like the other lazy
        /// dependencies.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
  
        /// <summary>
        /// Returns the first table from the doctor lookup, serialized and passed through
        /// Common.EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDoctorlist()
        {
            try
            {
                // Overwritten by the data layer's result, so this empty DataSet is never what gets
                // returned.
                DataSet ds = new DataSet();
                RegisterPandemicCaseParam Param = null;
                string Data = String.Empty;
                // The body is read as raw text and deserialized with Newtonsoft rather than bound
                // by MVC; an empty or "null" body yields a null Param, so the next line throws
                // into the catch and the generic retry reply is returned.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<RegisterPandemicCaseParam>(Data);
                }
                // Forced to false before the call, overriding whatever value the client sent.
                Param.IsObsolate = false;
                ds = await _registerPandemicCaseDA.GetDoctorlist(Param);
                // Data is filled whenever a first table exists, even with no rows, while
                // StatusCode is 1 only with at least one row. A table with zero rows gives an
                // encoded empty table, StatusCode 0 and "No record found!!!"; a null or table-less
                // DataSet gives null Data.
                return new CommonDataOut
                {
                    Data = ds != null && ds.Tables.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])) : null,
                    StatusCode = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                } // try close
                    catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Reached only after an exception has been logged; the exception details are not sent
            // to the client.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists pandemics for the OrgId taken from the body, not from cOrgId; the reply follows
        /// the same first-table rule as GetDoctorlist.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicList()
        {
            try
            {
                DataSet ds = new DataSet();
                CommonDropdownParam Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<CommonDropdownParam>(Data);
                }
                // A null Param from an empty body makes Param.OrgId throw, and the catch answers
                // with the retry message.
                ds = await _registerPandemicCaseDA.GetPandemicList(Param.OrgId);
                return new CommonDataOut
                {
                    Data = ds != null && ds.Tables.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])) : null,
                    StatusCode = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                } // try close
                    catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists the tests of one pandemic, filtered by the body's OrgId and PandemicId, with the
        /// same first-table reply rule.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicTestListByPandemicId()
        {
            try
            {
                DataSet ds = new DataSet();
                CommonDropdownParam Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<CommonDropdownParam>(Data);
                }
                ds = await _registerPandemicCaseDA.GetPandemicTestListByPandemicId(Param.OrgId, Param.PandemicId);
                return new CommonDataOut
                {
                    Data = ds != null && ds.Tables.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0])) : null,
                    StatusCode = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                } // try close
                    catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Passes the whole parameter object through.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestResultFieldByTestId()
        {
            try
            {
                CommonDropdownParam Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<CommonDropdownParam>(Data);
                }
                var resultData = await _registerPandemicCaseDA.GetTestResultFieldByTestId(Param);

                // Unlike the DataSet lookups, Data is always set, so a null result is still
                // serialized and encoded; only StatusCode 0 marks it as missing.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultData)),
                    StatusCode = resultData != null ? 1 : 0,
                    StatusMessage = resultData != null ? "Record fetched successfully." : "Record not found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Returns one page of cases for the search object.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicCasePagination()
        {
            try
            {
                PandemicCasePaginationSearch Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCasePaginationSearch>(Data);
                }
                List<PandemicCasePaginationModel> paginationData = await _registerPandemicCaseDA.GetPandemicCasePagination(Param);

                // StatusCode is 1 for any call that completes, including an empty list, so clients
                // must detect "no matches" from the data itself.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(paginationData)),
                    StatusCode = 1,
                    StatusMessage = "Record fetched successfully."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }
        
        /// <summary>
        /// Saves the patient section of a case and returns the id produced by the data layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SavePandemicCasePatient()
        {
            try
            {
                long CaseId = 0;
                PandemicCasePatientModel Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCasePatientModel>(Data);
                }
                
                // A result of 0 or less is reported as failure, but the value is still sent back
                // in Data.
                CaseId = await _registerPandemicCaseDA.SavePandemicCasePatient(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CaseId)),
                    StatusCode = CaseId > 0 ? 1 : 0,
                    StatusMessage = CaseId > 0 ? "Patient information saved successfully." : "Couldn't save patient information."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Saves the case detail; any positive result from the data layer counts as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SavePandemicCaseDetail()
        {
            try
            {
                long ResultCount = 0;
                PandemicCaseDetailModel Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseDetailModel>(Data);
                }
                
                ResultCount = await _registerPandemicCaseDA.SavePandemicCaseDetail(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCount)),
                    StatusCode = ResultCount > 0 ? 1 : 0,
                    StatusMessage = ResultCount > 0 ? "Case detail saved successfully." : "Couldn't save case detail."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Saves quarantine information with the same positive-result rule as the other saves.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SavePandemicCaseQuarantine()
        {
            try
            {
                long ResultCount = 0;
                PandemicCaseQuarantineModel Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseQuarantineModel>(Data);
                }
                
                ResultCount = await _registerPandemicCaseDA.SavePandemicCaseQuarantine(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCount)),
                    StatusCode = ResultCount > 0 ? 1 : 0,
                    StatusMessage = ResultCount > 0 ? "Quarantine information saved successfully." : "Couldn't save quarantine information."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Saves contact information from a PandemicCaseContactSaveModel. A result of 0 yields
        /// StatusCode 0, with that 0 still encoded in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SavePandemicCaseContact()
        {
            try
            {
                long ResultCount = 0;
                PandemicCaseContactSaveModel Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseContactSaveModel>(Data);
                }
                
                ResultCount = await _registerPandemicCaseDA.SavePandemicCaseContact(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCount)),
                    StatusCode = ResultCount > 0 ? 1 : 0,
                    StatusMessage = ResultCount > 0 ? "Contact information saved successfully." : "Couldn't save contact information."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Submits a case using only the base model's fields; the returned number decides the
        /// status the same way as the save actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SubmitPandemicCase()
        {
            try
            {
                long ResultCount = 0;
                PandemicCaseBaseModel Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseBaseModel>(Data);
                }
                
                ResultCount = await _registerPandemicCaseDA.SubmitPandemicCase(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCount)),
                    StatusCode = ResultCount > 0 ? 1 : 0,
                    StatusMessage = ResultCount > 0 ? "Case submitted successfully." : "Couldn't submit case."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike the other by-case lookups, this one passes OrgId and CaseId separately rather
        /// than the whole search object.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicCasePatientByCaseId()
        {
            try
            {
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data);
                }
                
                var viewData = await _registerPandemicCaseDA.GetPandemicCasePatientByCaseId(Param.OrgId, Param.CaseId);

                // A null result from the data layer is the only thing that turns StatusCode to 0;
                // any non-null object, even an empty one, counts as found.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(viewData)),
                    StatusCode = viewData != null ? 1 : 0,
                    StatusMessage = viewData != null ? "Record fetched successfully." : "Record not found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Fetches the case detail for the search object; a null result gives StatusCode 0 with "No
        /// record found."
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicCaseDetailByCaseId()
        {
            try
            {
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data);
                }
                
                var viewData = await _registerPandemicCaseDA.GetPandemicCaseDetailByCaseId(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(viewData)),
                    StatusCode = viewData != null ? 1 : 0,
                    StatusMessage = viewData != null ? "Record found." : "No record found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Fetches quarantine data for the search object, with the same null check deciding the
        /// status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicCaseQuarantineByCaseId()
        {
            try
            {
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data);
                }
                
                var viewData = await _registerPandemicCaseDA.GetPandemicCaseQuarantineByCaseId(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(viewData)),
                    StatusCode = viewData != null ? 1 : 0,
                    StatusMessage = viewData != null ? "Record found." : "No record found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Fetches contact data for the search object, with the same null check deciding the
        /// status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPandemicCaseContactByCaseId()
        {
            try
            {
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data);
                }
                
                var viewData = await _registerPandemicCaseDA.GetPandemicCaseContactByCaseId(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(viewData)),
                    StatusCode = viewData != null ? 1 : 0,
                    StatusMessage = viewData != null ? "Record found." : "No record found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Returns whatever GetAllPandemicCaseDetailsByCaseId gives for the search object as one
        /// serialized object, with the null check deciding the status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllPandemicCaseDetailsByCaseId()
        {
            try
            {
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data);
                }
                
                var viewData = await _registerPandemicCaseDA.GetAllPandemicCaseDetailsByCaseId(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(viewData)),
                    StatusCode = viewData != null ? 1 : 0,
                    StatusMessage = viewData != null ? "Record fetched successfully." : "Record not found."
                };
            } // try close
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again." };
        }

        /// <summary>
        /// Deletion reports success only for a positive result. Calling ToString on the body string
        /// leaves its content unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeletePandemicCase()
        {
            try
            {
                long ResultCount = 0;
                PandemicCaseSearchCommon Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<PandemicCaseSearchCommon>(Data.ToString());
                }
                
                ResultCount = await _registerPandemicCaseDA.DeletePandemicCase(Param);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCount)),
                    StatusCode = ResultCount > 0 ? 1 : 0,
                    StatusMessage = ResultCount > 0 ? "Record deleted successfully." : "Couldn't delete record."
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Looks up employee details for the data in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {
            CommonDataOut objRes = new CommonDataOut();
            try
            {
                EmployeeDetailsData Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<EmployeeDetailsData>(Data);
                }
                // StatusCode is 1 for any call that does not throw, whatever the lookup returns; a
                // null result is serialized as well, so clients must check the payload itself.
                var employeeDetail = await _registerPandemicCaseDA.EmployeeCodeChanged(Param);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeDetail))
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns dependents for the employee data in the body, with the same always-success reply
        /// as EmployeeCodeChanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDependent()
        {
            try
            {
                EmployeeDetailsData Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<EmployeeDetailsData>(Data);
                }
                var arrdepend = await _registerPandemicCaseDA.GetDependent(Param);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(arrdepend))
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Serves the data-access method of the same name and replies the same way: StatusCode 1
        /// unless an exception is thrown.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> btnDependentClicked()
        {
            try
            {
                EmployeeDetailsData Param = null;
                string Data = String.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    Param = JsonConvert.DeserializeObject<EmployeeDetailsData>(Data);
                }
                var arrCritReporting = await _registerPandemicCaseDA.btnDependentClicked(Param);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(arrCritReporting))
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
