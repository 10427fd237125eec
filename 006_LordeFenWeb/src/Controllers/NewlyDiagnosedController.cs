/*
 * Exposes POST endpoints that read the raw JSON request body, hand the parsed input to
 * ExaminationDB or NewlyDiagnosedDB, and reply with a CommonDataOut whose Data is the serialized
 * result passed through Common.EncryptAPIData_unicode. Every action wraps its work in a try block,
 * and any exception is logged with Serilog and becomes a reply with StatusCode 0 and "Please try
 * again". The data-access objects are built on demand by two properties from the options kept by
 * the constructor. No action keeps state between requests, so they can be called in any order.
 */
using System;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using Serilog;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Only Bearer-authenticated calls reach these actions, under api/v1/NewlyDiagnosed/{action},
    /// and the DecryptAPIRequest attribute is applied with the arguments 2, 5, 4.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class NewlyDiagnosedController : ControllerBase
    {
        /// <summary>
        /// Connection options given to every ExaminationDB and NewlyDiagnosedDB this controller
        /// creates.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application settings, passed only to ExaminationDB.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;

        /// <summary>
        /// Only the connection and settings options are kept in fields, for use by the two
        /// data-access properties.
        /// </summary>
        public NewlyDiagnosedController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Each read builds a new ExaminationDB, so two reads in one action give two separate
        /// instances.
        /// </summary>
        public ExaminationDB examinationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSettingsProperties);
            }
        }
        /// <summary>
        /// Builds a new NewlyDiagnosedDB from the connection options alone on every read.
        /// </summary>
        public NewlyDiagnosedDB newlyDiagnosed
        {
            get
            {
                return new NewlyDiagnosedDB(strConnectionString);
            }
        }

        /// <summary>
        /// StatusCode is 1 even when the list is empty, and only the message changes to "No record
        /// found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {
            try
            {

                ExaminationEntity inputObj = null;
                using (var sr = new StreamReader(Request.Body))
                {
                    var inputStr = await sr.ReadToEndAsync();
                    // A body holding the JSON literal null leaves inputObj null, so reading
                    // inputObj.fv below throws and the catch sends the failure reply.
                    inputObj = JsonConvert.DeserializeObject<ExaminationEntity>(inputStr);
                }
                // The entity is cast to Examination to serve as the filter, and its fv and tv
                // values are also passed as separate arguments.
                List<Examination> lst = await examinationDB.GetNewlyDiagnosedList((Examination)inputObj, inputObj.fv, inputObj.tv);
                
                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lst)), 
                    StatusCode = 1,
                    StatusMessage = lst.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            // Reached only after a caught exception, and Data is left unset.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Success here means the returned DataSet holds at least one table. With zero tables, Data
        /// is null and StatusCode is 0, while a single empty table still reports success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DiagnosisUpdateALL()
        {
            try
            {
                newlyDiagnosisEntity inputObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var inputStr = await sr.ReadToEndAsync();
                    inputObj = JsonConvert.DeserializeObject<newlyDiagnosisEntity>(inputStr);
                }
                DataSet ds = await newlyDiagnosed.DiagnosisUpdateALL(inputObj);
                return new CommonDataOut()
                {
                    Data = (ds.Tables.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null),
                    StatusCode = (ds.Tables.Count > 0 ? 1 : 0),
                    StatusMessage = (ds.Tables.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetail()
        {
            Examination examObj = null;
            // Expects a flat JSON object of string values, e.g.
            // {"ExaminationId":"42","MainTypeId":"3"} gives 42L and 3.
            Dictionary<string, string> inputStr = new Dictionary<string, string>();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var encstr = await sr.ReadToEndAsync();
                    inputStr = JsonConvert.DeserializeObject<Dictionary<string, string>>(encstr);
                }

                // A missing key throws KeyNotFoundException and a non-numeric value throws
                // FormatException, and both end in the "Please try again" reply, while a JSON null
                // value converts to 0.
                examObj = await examinationDB.GetExaminationDetaile(Convert.ToInt64(inputStr["ExaminationId"]), Convert.ToInt32(inputStr["MainTypeId"]));

                // Data is encrypted even when examObj is null, so a no-record reply still carries
                // the encrypted form of the JSON text null.
                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examObj)),
                    StatusCode = (examObj != null ? 1 : 0),
                    StatusMessage = (examObj != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Takes the same request shape and follows the same reply rules as GetExaminationDetail,
        /// but looks up through GetExaminationHistoryDetaile.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationHistoryDetail()
        {
            Examination examObj = null;
            Dictionary<string, string> inputStr = new Dictionary<string, string>();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var encstr = await sr.ReadToEndAsync();
                    inputStr = JsonConvert.DeserializeObject<Dictionary<string, string>>(encstr);
                }

                examObj = await examinationDB.GetExaminationHistoryDetaile(Convert.ToInt64(inputStr["ExaminationId"]), Convert.ToInt32(inputStr["MainTypeId"]));

                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examObj)),
                    StatusCode = (examObj != null ? 1 : 0),
                    StatusMessage = (examObj != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Takes the same request shape and follows the same reply rules as GetExaminationDetail,
        /// but reads through GetArchieveExaminationDetail.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetArchieveExaminationDetail()
        {
            Examination examObj = null;
            Dictionary<string, string> inputStr = new Dictionary<string, string>();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var encstr = await sr.ReadToEndAsync();
                    inputStr = JsonConvert.DeserializeObject<Dictionary<string, string>>(encstr);
                }

                examObj = await examinationDB.GetArchieveExaminationDetail(Convert.ToInt64(inputStr["ExaminationId"]), Convert.ToInt32(inputStr["MainTypeId"]));

                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examObj)),
                    StatusCode = (examObj != null ? 1 : 0),
                    StatusMessage = (examObj != null ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// A reply with data is sent only when the first table has rows, so a null DataSet or an
        /// empty first table falls through to StatusCode 0 with "Please try again" rather than "No
        /// record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExportToExcelRecord()
        {
            try
            {
                newlyDiagnosisEntity inputObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var inputStr = await sr.ReadToEndAsync();
                    inputObj = JsonConvert.DeserializeObject<newlyDiagnosisEntity>(inputStr);
                }
                DataSet ds = await newlyDiagnosed.ExportData(inputObj);
                // The null check comes first, so Tables[0] is read only on a non-null DataSet, and
                // a DataSet with no tables throws here into the catch.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = (ds.Tables[0].Rows.Count > 0 ? 1 : 0),
                        StatusMessage = (ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"),
                    };
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

    }
}
