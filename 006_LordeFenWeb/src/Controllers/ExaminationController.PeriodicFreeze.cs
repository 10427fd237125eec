/*
 * Every action here follows one pattern: read the raw request body as text, turn it into a loose
 * key/value dictionary, an Examination or a list of them with Json.NET, pull out the needed
 * values, and pass them to the matching ExaminationDbClient call. The outcome is wrapped in a
 * CommonDataOut. Its Data holds the serialized result, mostly run through
 * Common.EncryptAPIData_unicode, and its StatusCode is 1 or 0 according to a per-action test on
 * that result. No state is kept between calls apart from the shared ExaminationDbClient. Any
 * exception inside an action, from a missing key to a failing database call, is logged through
 * Serilog and turned into a generic "Please try again" reply with StatusCode 0 instead of
 * propagating.
 */
using Asp.Versioning;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RevenueCycleManagement;
using Newtonsoft.Json;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Extensions.Configuration;
using DataSet = System.Data.DataSet;
using Microsoft.Extensions.DependencyInjection;

using DrawingColor = System.Drawing.Color;
using static Dapper.SqlMapper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Takes SetupId and LocationId from a JSON body and forwards them to the freeze removal
        /// call. A long above zero from that call counts as success, so zero rows gives StatusCode
        /// 0 and "No record found!!!" while Data still carries the encrypted zero.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> PeriodicFreezeEmployeeRemove()
        {
            try

            {
                // Starting at zero means the success test below reads false unless the database
                // call returns a positive count.
                long result = 0;
                Dictionary<string, object> jsonObj;
                // The body is read by hand rather than through model binding. By default the
                // StreamReader disposes the request stream when the using block ends, so nothing
                // later in the action can read Request.Body again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // Json.NET fills a Dictionary with the default case-sensitive comparer, so
                    // keys must match the exact spelling used below. An empty body yields null,
                    // and the indexer then throws, which lands in the catch.
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                // Json.NET stores whole numbers as long, so Convert.ToInt32 narrows them. A value
                // beyond the int range such as 3000000000 throws OverflowException, a numeric
                // string like "12" is parsed, and a JSON null becomes 0 rather than failing.
                var setupId = Convert.ToInt32(jsonObj["SetupId"]);
                var locationId = Convert.ToInt32(jsonObj["LocationId"]);
                result = await ExaminationDbClient.PeriodicFreezeEmployeeRemove(setupId, locationId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                // Logging swallows the exception, and execution falls through to the generic reply
                // after the catch.
                Log.Error(ex, ex.Message);
            }
            // This is reached only after a caught exception, since the try block returns on every
            // path that does not throw.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same flow as the single removal, but employees are identified by an EmployeeIds value
        /// together with the setup instead of a location. Success is decided by the same
        /// positive-count test.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> PeriodicFreezeEmployeeRemoveAll()
        {
            try

            {
                long result = 0;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var setupId = Convert.ToInt32(jsonObj["SetupId"]);
                // ToString keeps whatever shape the client sent. A JSON string passes through
                // unchanged, while a JSON array arrives as a JArray whose ToString gives indented
                // JSON text, so [1,2] becomes "[\n  1,\n  2\n]". A JSON null here throws
                // NullReferenceException and ends in the catch.
                var employeeIds = jsonObj["EmployeeIds"].ToString();
                result = await ExaminationDbClient.PeriodicFreezeEmployeeRemoveAll(setupId, employeeIds);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Success here only means the database call returned a DataSet object, so an empty DataSet
        /// still gives StatusCode 1 and "Success".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PeriodicFreezeEmployeeListForEmail()
        {
            try

            {
                DataSet result;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var employeeIds = jsonObj["EmployeeIds"].ToString();
                // EmployeeIds is passed on as text, in the same form described for the bulk
                // removal above.
                result = await ExaminationDbClient.PeriodicFreezeEmployeeListForEmail(employeeIds);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result != null ? 1 : 0,
                    StatusMessage = result != null ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads one body in two ways: as a dictionary for EmployeeIds and the FromSetupId source,
        /// and as an Examination carrying the fields mapped onto that type. Any non-null DataSet
        /// counts as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TransferEmployeeRound()
        {
            try

            {
                DataSet result;
                Dictionary<string, object> jsonObj;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // Keeping the text in body lets it be deserialized twice, because the request
                    // stream can be read only once.
                    body = await sr.ReadToEndAsync();
                    // The dictionary view gives keyed access to EmployeeIds and FromSetupId
                    // whatever Examination maps. Json.NET by default ignores JSON members a target
                    // type lacks, so the second pass over the same text does not fail on them.
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);                    
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                var employeeIds = jsonObj["EmployeeIds"].ToString();
                // FromSetupId is narrowed to int under the same rules as the other numeric keys:
                // out-of-range numbers throw and null gives 0.
                var fromSetupId = Convert.ToInt32(jsonObj["FromSetupId"]);
                result = await ExaminationDbClient.TransferEmployeeRound(employee, employeeIds, fromSetupId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result != null ? 1 : 0,
                    StatusMessage = result != null ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Binds the whole body straight to one Examination and passes it through. As with the
        /// other DataSet actions, any non-null result counts as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateEmployeeToExamination()
        {
            try

            {
                DataSet result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    // A body that is empty or the literal null yields a null employee, which is
                    // handed to the database call unchanged.
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.UpdateEmployeeToExamination(employee);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result != null ? 1 : 0,
                    StatusMessage = result != null ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Besides the employee list, this action needs UserId and Message. All three keys must be
        /// present, since a missing one throws KeyNotFoundException and returns the generic reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PeriodicFreezeEmployeeDepartmentHeadList()
        {
            try

            {
                DataSet result;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var employeeIds = jsonObj["EmployeeIds"].ToString();
                var userId = Convert.ToInt32(jsonObj["UserId"]);
                // Message must be non-null in the JSON, because calling ToString on a null value
                // throws and the action falls into the catch.
                var message = jsonObj["Message"].ToString();
                result = await ExaminationDbClient.PeriodicFreezeEmployeeDepartmentHeadList(employeeIds, userId, message);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result != null ? 1 : 0,
                    StatusMessage = result != null ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The result is a list, and the Count test reads it directly. A null list from the
        /// database call therefore throws and is reported as "Please try again" rather than "No
        /// record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentFreezeEmployeeList()
        {
            try

            {
                List<Examination> result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.GetDepartmentFreezeEmployeeList(employee);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The body must be a JSON array of Examination objects. A single object makes Json.NET
        /// throw a serialization error, which is caught. An empty array is still passed to the
        /// database call, and success then depends on the returned count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateDepartmentFreezeEmployeeAdd()
        {
            try

            {
                long result = 0;
                List<Examination> employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<List<Examination>>(body);
                }
                result = await ExaminationDbClient.CreateDepartmentFreezeEmployeeAdd(employee);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes by SourceId, ScreenId and TemplateId. SourceId is read as a 64-bit value, so it
        /// accepts ids beyond the int range that the other two would reject with OverflowException.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> ExaminationDelete()
        {
            try

            {
                long result = 0;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var sourceId = Convert.ToInt64(jsonObj["SourceId"]);
                var screenId = Convert.ToInt32(jsonObj["ScreenId"]);
                var templateId = Convert.ToInt32(jsonObj["TemplateId"]);
                result = await ExaminationDbClient.ExaminationDelete(sourceId, screenId, templateId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This POST takes four keys: AreaName is kept as text, OrgId is narrowed to int, and both
        /// source ids are read as 64-bit numbers. A positive long from the call is reported as
        /// success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LastAutoSave()
        {
            try

            {
                long result = 0;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var areaName = jsonObj["AreaName"].ToString();
                var orgId = Convert.ToInt32(jsonObj["OrgId"]);
                var sourceId = Convert.ToInt64(jsonObj["SourceId"]);
                var participantSourceId = Convert.ToInt64(jsonObj["ParticipantSourceId"]);
                result = await ExaminationDbClient.LastAutoSave(areaName, orgId, sourceId, participantSourceId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!",

                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike most actions here, Data is the plain serialized list and is not passed through
        /// Common.EncryptAPIData_unicode, so the client reads it as ordinary JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestAnalysisCount()
        {
            try
            {
                List<Examination> result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.GetTestAnalysisCount(employee);

                return new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(result),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same as the count query above: Data holds plain, unencrypted JSON and the status comes
        /// from the list Count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExportTestAnalysisCountDetail()
        {
            try

            {
                List<Examination> result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.GetExportTestAnalysisCountDetail(employee);

                return new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(result),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Body and status handling match the count queries, but Data is encrypted like most of the
        /// other actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeExaminationListing()
        {
            try
            {
                List<Examination> result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.GetEmployeeExaminationListing(employee);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns a DataSet page and judges the status on the first table only. A result whose
        /// rows sit only in later tables still reports "No record found!!!", and a DataSet with no
        /// tables throws and yields the generic reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeExaminationListingDS()
        {
            try
            {
                DataSet result;
                Examination employee = new Examination();               
                employee.ParticipantCode = string.IsNullOrEmpty(employee.ParticipantCode) ? "" : employee.ParticipantCode;
                employee.ParticipantName = string.IsNullOrEmpty(employee.ParticipantName) ? "" : employee.ParticipantName;
                string body;


                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                // PageIndex comes from the same deserialized body, so paging is driven entirely by
                // the client's JSON.
                result = await ExaminationDbClient.GetEmployeeExaminationListingDS(employee,employee.PageIndex);

                // Data is plain JSON here as well, not encrypted.
                return new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(result),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes no input; the request body is never read, so whatever the client posts is ignored.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestMaster()
        {
            try

            {
                List<TestMaster> result;
                result = await ExaminationDbClient.GetTestMaster();

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Key names are case-sensitive and spelled exactly as below, including "Testid",
        /// "Fromdate" and "Todate". Sending "TestId" would throw KeyNotFoundException and return
        /// the generic reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTargetGroupWiseTestCount()
        {
            try

            {
                DataSet result;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                var setupId = Convert.ToInt32(jsonObj["SetupId"]);
                var storeLocationId = Convert.ToInt32(jsonObj["StoreLocationId"]);
                var testId = Convert.ToInt32(jsonObj["Testid"]);
                // Json.NET usually turns ISO-style date strings into DateTime already, and
                // Convert.ToDateTime passes those through. Any other string is parsed with the
                // server's current culture, so a day/month string can be read either way depending
                // on that culture.
                var fromDate = Convert.ToDateTime(jsonObj["Fromdate"]);
                var toDate = Convert.ToDateTime(jsonObj["Todate"]);
                result = await ExaminationDbClient.GetTargetGroupWiseTestCount(setupId, storeLocationId, testId, fromDate, toDate);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same pattern as the listing queries: an Examination from the body, a list result, a
        /// status decided by Count, and encrypted Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeAnalysisCount()
        {
            try
            {
                List<Examination> result;
                Examination employee;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    employee = JsonConvert.DeserializeObject<Examination>(body);
                }
                result = await ExaminationDbClient.GetEmployeeAnalysisCount(employee);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Mixes two body shapes. A nested ExaminationListObject is deserialized into a list, and
        /// several top-level keys are copied into a fresh Examination that goes to the call
        /// alongside that list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeAnalysisNotGet()
        {
            try

            {
                List<Examination> result, examinations;
                Dictionary<string, object> jsonObj;
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                    // After the first pass the nested value is a JArray, so ToString turns it back
                    // into JSON text for a second deserialization. If the client sent the list as
                    // a JSON string instead, that string itself is parsed, giving the same list.
                    examinations = JsonConvert.DeserializeObject<List<Examination>>(jsonObj["ExaminationListObject"].ToString());
                }
                // Only the fields set below are filled in; every other property keeps whatever the
                // constructor gives it.
                examination = new Examination();
                examination.OrgId = Convert.ToInt32(jsonObj["OrgId"]);
                examination.DepartmentId = Convert.ToInt32(jsonObj["DepartmentId"]);
                examination.SetupId = Convert.ToInt32(jsonObj["SetupId"]);
                // ParticipantName and ParticipantCode must be present and non-null, because
                // ToString on a missing or null value throws before the database call is made.
                examination.ParticipantName = jsonObj["ParticipantName"].ToString();
                examination.ParticipantCode = jsonObj["ParticipantCode"].ToString();
                examination.LocationId = Convert.ToInt32(jsonObj["LocationId"]);
                // Convert.ToBoolean accepts a JSON true or false, the strings "true" and "false"
                // in any letter case, and numbers, where any nonzero value such as 1 gives true.
                examination.IsFreez = Convert.ToBoolean(jsonObj["IsFreez"]);
                result = await ExaminationDbClient.EmployeeAnalysisNotGet(examination, examinations);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
