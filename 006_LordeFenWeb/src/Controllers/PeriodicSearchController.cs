/*
 * Serves HTTP POST endpoints for the periodic examination search screen: each reads an optional
 * JSON body, passes it to a PeriodicSearchDB built against the caller's organisation database, and
 * wraps the outcome in a CommonDataOut whose Data is the encrypted JSON of the result. The
 * organisation's connection settings are picked once per controller instance in the constructor,
 * from the session profile or else the OrgId request header, and every service call uses them.
 * Each action catches its own exceptions, logs them through Serilog and then answers StatusCode 0
 * with "Please try again". The two mail actions instead reduce the service's list of keyed results
 * to a single status and message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static LordeFen.Core.Business.ClinicalInformationBE.CriteriaGroup;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Requests must carry a valid JWT bearer token. Routes take the form
    /// api/v1/PeriodicSearch/{action name}, so each public action is reached by its method name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(new object[] { 2, 4, 5 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PeriodicSearchController : ControllerBase
    {
        // Connection settings chosen for the caller's organisation; set in the constructor and
        // handed to every PeriodicSearchDB that the property below creates.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        public PeriodicSearchController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // OrgId comes from the session profile when one is present, and the OrgId header is
            // parsed only when UserProfile is null. A missing or non-numeric header makes
            // int.Parse throw while the controller is being built, before any action's try/catch
            // can turn it into a status reply.
            strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        // Each read creates a new PeriodicSearchDB over the same connection settings, so no
        // service state carries over between calls, even two calls within one action.
        public PeriodicSearchDB periodicDashboardService
        {
            get
            {
                return new PeriodicSearchDB(strConnectionString, appSettingsProperties, _Configuration);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetProcessTypeList()
        {
            try
            {
                // A non-empty list becomes encrypted JSON with StatusCode 1. An empty one gives
                // Data null, StatusCode 0 and "No record found!!!", which callers can tell apart
                // from the StatusCode 0 "Please try again" reply after an exception only by the
                // message.
                var result = await periodicDashboardService.LoadProcessType();
                return new CommonDataOut
                {
                    Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Any failure, including reading Count on a null result, is logged here and
                // control drops to the generic reply below.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetRadioButton()
        {
            try
            {
                string json;
                // The body is read whole as text and deserialized by hand. Disposing the reader
                // also disposes Request.Body, so nothing later in the request can read it again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                // A body holding the JSON literal null yields a null CriteriaGroup, which is
                // passed to RadioButton as is.
                CriteriaGroup criteriaGroupObj = JsonConvert.DeserializeObject<CriteriaGroup>(json.ToString());
                var result = await periodicDashboardService.RadioButton(criteriaGroupObj);
                return new CommonDataOut
                {
                    Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> AddToFreezeList()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                // The body must be a JSON array of CriteriaGroup objects; a single object in place
                // of an array makes deserialization throw, and the generic reply is returned.
                List<CriteriaGroup> checkBoxdata = JsonConvert.DeserializeObject<List<CriteriaGroup>>(json.ToString());
                var result = await periodicDashboardService.AddToFreezeList(checkBoxdata);
                // The service's CommonDataOut goes back unchanged, so its status, message and Data
                // are set by PeriodicSearchDB rather than encrypted here.
                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetExaminationPlanningList()
        {
            try
            {
                CriteriaGroup criteriaGroupObj = new CriteriaGroup();
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                criteriaGroupObj = JsonConvert.DeserializeObject<CriteriaGroup>(json.ToString());
                // OrgId and LocationId from the body are always replaced by the signed-in user's
                // values, so whatever the body sends for them is ignored. With no UserProfile in
                // the session this line throws, and the generic reply is sent.
                criteriaGroupObj.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                criteriaGroupObj.LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                var result = await periodicDashboardService.criteriaGroupDB.BindEmployeeData(criteriaGroupObj);
                // Data is the encrypted JSON of every table and is filled even when the first
                // table is empty; only the first table's row count decides the status.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTestExportToExcelRecord()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                CriteriaGroup criteria = JsonConvert.DeserializeObject<CriteriaGroup>(json);
                criteria.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                criteria.LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                // Same query and the same session overrides as GetExaminationPlanningList.
                var result = await periodicDashboardService.criteriaGroupDB.BindEmployeeData(criteria);
                // Only a non-null result whose first table has rows returns from here, so the
                // ternaries below always produce 1 and "Success". An empty first table falls
                // through to the StatusCode 0 "Please try again" reply rather than "No record
                // found!!!".
                if (result != null && result.Tables[0].Rows.Count > 0)
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetCheckBoxListsData()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                var result = await periodicDashboardService.GetCheckBoxListsData();
                // Only null counts as no data. Any non-null result, even an empty collection, is
                // encrypted and reported with StatusCode 1.
                if (result != null)
                {
                    CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Success";
            }else {
                    CommonDataOutObj.StatusCode = 0;
                    CommonDataOutObj.StatusMessage = "No record found!!!";
                }
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadMailtoEmployeeClicked()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                // The body is a PeriodicFreeze, and its SourceType decides which negative keys
                // from the service are treated as errors below.
                var criteriaGroupObj = JsonConvert.DeserializeObject<PeriodicFreeze>(json);
                var result = await periodicDashboardService.LoadMailtoEmployeeClicked(criteriaGroupObj);
                // Each pair's Key is read as an int code and its Value as a message. Keys -1 to -4
                // end the loop with StatusCode -1 only when SourceType is 1 or 2, and are ignored
                // for any other SourceType. Key -101 ends it with -1 whatever the SourceType. Keys
                // 1 and 2 set StatusCode 1 but the loop goes on, so a later success message
                // replaces an earlier one and a later error overrides both. For example, pairs (1,
                // "A") then (-2, "B") with SourceType 1 end as StatusCode -1 with "B".
                foreach (var compParam in result)
                {
                    if (Convert.ToInt32(compParam.Key) == -1 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -1 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -2 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -2 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -3 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -3 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -4 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -4 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -101)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == 1 || Convert.ToInt32(compParam.Key) == 2)
                    {
                        CommonDataOutObj.StatusCode = 1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                    }
                }
                // If no pair matched, the object goes back with the StatusCode and message it was
                // constructed with, and Data is never set on this path.
                return CommonDataOutObj;
            }
            catch(Exception ex)
            {
                // A key that Convert.ToInt32 cannot convert, or any service failure, is logged
                // here and replaced by the generic reply.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadMailtoDepartmentHeadClicked()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            { 
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                var criteriaGroupObj = JsonConvert.DeserializeObject<PeriodicFreeze>(json);
                var result = await periodicDashboardService.LoadMailtoDepartmentHeadClicked(criteriaGroupObj);
                // Decoding differs from LoadMailtoEmployeeClicked. Keys -1 to -4 still map to
                // StatusCode -1 only for SourceType 1 or 2, but only key 1 counts as success and
                // key 2 is ignored. Keys -101 and -102 are passed through as the StatusCode itself
                // and stop the loop. A success does not stop the loop, so with pairs (1, "Sent")
                // then (-102, "X") the reply is -102 with "X".
                foreach (var compParam in result)
                {
                    if (Convert.ToInt32(compParam.Key) == -1 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -1 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -2 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -2 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -3 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -3 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -4 && criteriaGroupObj.SourceType == 1)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -4 && criteriaGroupObj.SourceType == 2)
                    {
                        CommonDataOutObj.StatusCode = -1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == 1)
                    {
                        CommonDataOutObj.StatusCode = 1;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -101)
                    {
                        CommonDataOutObj.StatusCode = -101;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                    else if (Convert.ToInt32(compParam.Key) == -102)
                    {
                        CommonDataOutObj.StatusCode = -102;
                        CommonDataOutObj.StatusMessage = compParam.Value;
                        break;
                    }
                }
                return CommonDataOutObj;
            }catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentList()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    json = jsonString;
                };
                CriteriaGroup criteriaGroupObj = JsonConvert.DeserializeObject<CriteriaGroup>(json.ToString());
                // Departments for the given criteria, with the same empty-versus-non-empty rule as
                // GetProcessTypeList.
                var result = await periodicDashboardService.LoadDepartment(criteriaGroupObj);
                return new CommonDataOut
                {
                    Data = result.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"

            };
        }
    }
}
