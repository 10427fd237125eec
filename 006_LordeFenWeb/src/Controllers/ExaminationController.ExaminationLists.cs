/*
 * Exposes POST actions that each look up examination-related records for a request and return them
 * in an encrypted envelope. Every action follows the same path. It reads the raw request body to a
 * string and deserializes it with Json.NET into an Examination or ExaminationEntity filter. It
 * passes that filter to one ExaminationDbClient query, then serializes the result back to JSON and
 * encrypts it with Common.EncryptAPIData_unicode into CommonDataOut.Data. StatusCode is 1 when the
 * query returns at least one record and 0 otherwise, and any exception is logged through Serilog
 * and replaced with a StatusCode 0 reply that carries no Data.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// The route name comes from ActionName rather than the C# method name, so clients post to
        /// getAreaEmployeeExaminationList. The body must be a JSON Examination, and its TypeId is
        /// also passed to the query as a separate argument.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getAreaEmployeeExaminationList")]
        public async Task<CommonDataOut> GetAreaEmployeeExaminationList()
        {
            // The default instance is overwritten by the deserialized body before any use, and the
            // catch path never reads it, so its contents do not reach the query.
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                // Disposing the StreamReader also disposes Request.Body, because the reader is
                // built without leaving the stream open. This action can therefore read the body
                // only once.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    // An empty body or the literal null makes Json.NET return null, so the read of
                    // start01.TypeId below throws and the catch turns that into the retry reply.
                    // Malformed JSON throws here and has the same outcome.
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                // TypeId is taken from the same object that is also passed whole, so the query
                // receives that value twice.
                var response = await ExaminationDbClient.GetAreaEmployeeExaminationList(start01.TypeId, start01);
                List<ExaminationArea> result = response;

                // Data is filled even for an empty list, which serializes to [] and is encrypted.
                // A no-record reply (Data set, StatusCode 0) therefore differs from the failure
                // reply (Data unset). Example: 3 areas give StatusCode 1 and "Success", while 0
                // areas give StatusCode 0 and "No record found!!!". A null list is serialized
                // first but then throws on Count and ends in the catch.
                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                // The exception object is logged, so the stack trace is kept in the log, while the
                // caller only sees the generic retry message.
                Log.Error(ex, ex.Message);
            }
            // This line is reached only after an exception, because the success path returns
            // inside the try.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This is the setup counterpart of getAreaEmployeeExaminationList. It has the same body
        /// shape and the same double passing of TypeId, so a null body again fails at the TypeId
        /// read and yields the retry reply.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getSetupAreaEmployeeExaminationList")]
        public async Task<CommonDataOut> GetSetupAreaEmployeeExaminationList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                // TypeId and the full Examination go to the setup query in the same order as the
                // non-setup area query uses.
                var response = await ExaminationDbClient.GetSetupAreaEmployeeExaminationList(start01.TypeId, start01);
                List<ExaminationArea> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike the two area actions above, the filter is passed without reading TypeId first. A
        /// body of null therefore is not stopped by a dereference here and reaches the query as
        /// null.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getAreaGroupAllEmployeeExaminationList")]
        public async Task<CommonDataOut> GetAreaGroupAllEmployeeExaminationList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                // The whole deserialized Examination is the only argument, and any filtering
                // fields it carries travel inside it.
                var response = await ExaminationDbClient.GetAreaGroupAllEmployeeExaminationList(start01);
                List<ExaminationArea> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This is the setup counterpart of getAreaGroupAllEmployeeExaminationList. It uses the
        /// same Examination body and replies with the same ExaminationArea list format.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getSetupAreaGroupAllEmployeeExaminationList")]
        public async Task<CommonDataOut> GetSetupAreaGroupAllEmployeeExaminationList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetSetupAreaGroupAllEmployeeExaminationList(start01);
                List<ExaminationArea> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This separate route calls the _NEW variant of the setup group query. The body and the
        /// ExaminationArea reply shape are unchanged, so both routes can be served side by side.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getSetupAreaGroupAllEmployeeExaminationList_NEW")]
        public async Task<CommonDataOut> GetSetupAreaGroupAllEmployeeExaminationList_NEW()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetSetupAreaGroupAllEmployeeExaminationList_NEW(start01);
                List<ExaminationArea> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// From here on the queries return List&lt;Examination&gt; instead of
        /// List&lt;ExaminationArea&gt;, so the decrypted payload is an array of Examination
        /// objects.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getPeriodicExaminationList")]
        public async Task<CommonDataOut> GetPeriodicExaminationList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                // The deserialized body is passed unchanged, and a null body is forwarded as null,
                // as in the group actions.
                var response = await ExaminationDbClient.GetPeriodicExaminationList(start01);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This action reads the freeze data list for the periodic examinations described by the
        /// body. The request and reply shapes match getPeriodicExaminationList.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getPeriodicExaminationFreezeDataList")]
        public async Task<CommonDataOut> GetPeriodicExaminationFreezeDataList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetPeriodicExaminationFreezeDataList(start01);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This is the all-data variant of the freeze list. Only the query called differs from
        /// getPeriodicExaminationFreezeDataList.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getPeriodicExaminationFreezeAllDataList")]
        public async Task<CommonDataOut> GetPeriodicExaminationFreezeAllDataList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetPeriodicExaminationFreezeAllDataList(start01);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Unlike its neighbours, this route name is capitalized and equals the method name.
        /// StatusCode shows only whether the count query returned any rows, not what the counted
        /// values are.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("GetPeriodicFreezeAnalyticsCountGet")]
        public async Task<CommonDataOut> GetPeriodicFreezeAnalyticsCountGet()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                // The counts come back as Examination objects, so they are serialized and
                // encrypted in the same way as the list actions.
                var response = await ExaminationDbClient.GetPeriodicFreezeAnalyticsCountGet(start01);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// This action deserializes an ExaminationEntity rather than an Examination, because the
        /// query needs its fv and tv values besides the filter itself.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getDiagnosisUpdateList")]
        public async Task<CommonDataOut> GetDiagnosisUpdateList()
        {
            ExaminationEntity start011 = new ExaminationEntity();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.ExaminationEntity>(RequestBody);
                    start011 = start;
                }

                // fv and tv are read from the entity and passed as separate arguments next to the
                // whole entity. A null body throws at these reads and yields the retry reply.
                var response = await ExaminationDbClient.GetDiagnosisUpdateList(start011, start011.fv, start011.tv);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This action reads the same ExaminationEntity body as getDiagnosisUpdateList, including
        /// fv and tv, but calls the newly diagnosed query.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getNewlyDiagnosedList")]
        public async Task<CommonDataOut> GetNewlyDiagnosedList()
        {
            ExaminationEntity start011 = new ExaminationEntity();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.ExaminationEntity>(RequestBody);
                    start011 = start;
                }

                // The argument order is entity, fv, tv, which is the same order
                // GetDiagnosisUpdateList uses.
                var response = await ExaminationDbClient.GetNewlyDiagnosedList(start011, start011.fv, start011.tv);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The body is deserialized as ExaminationEntity but held in an Examination variable. The
        /// assignment relies on ExaminationEntity being convertible to Examination, and the query
        /// receives it typed as Examination.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getCommonExaminationHistoryList")]
        public async Task<CommonDataOut> GetCommonExaminationHistoryList()
        {
            Examination start011 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.ExaminationEntity>(RequestBody);
                    start011 = start;
                }

                // No fields are read from the filter before the call, so a null body is forwarded
                // to the history query as null.
                var response = await ExaminationDbClient.GetCommonExaminationHistoryList(start011);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This action returns transfer data for the filter in the Examination body. The reply is
        /// an Examination list with the same status rules as the periodic lists.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getTransferEmployeeDataList")]
        public async Task<CommonDataOut> GetTransferEmployeeDataList()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetTransferEmployeeDataList(start01);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This action returns a DataSet instead of a list. Json.NET writes a DataSet as a JSON
        /// object with one array of rows per table, keyed by table name, before encryption.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("GetCommonExaminationHistoryListDS")]
        public async Task<CommonDataOut> GetCommonExaminationHistoryListDS()
        {
            Examination start01 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(RequestBody);
                    start01 = start;
                }

                var response = await ExaminationDbClient.GetCommonExaminationHistoryListDS(start01);
                DataSet result = response;

                // Only the first table's row count sets the status. A DataSet whose first table is
                // empty gets StatusCode 0 even when later tables have rows, and one with no tables
                // throws on Tables[0] and ends in the catch.
                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// This action uses the same ExaminationEntity-into-Examination handling as
        /// getCommonExaminationHistoryList but calls the vital variant of the history query.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [ActionName("getCommonExaminationHistoryListForVital")]
        public async Task<CommonDataOut> GetCommonExaminationHistoryListForVital()
        {
            Examination start011 = new Examination();
            try
            {
                string RequestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    RequestBody = await sr.ReadToEndAsync();
                    var start = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.ExaminationEntity>(RequestBody);
                    start011 = start;
                }

                // The reply is an Examination list, and its encryption and status rules match the
                // other list actions.
                var response = await ExaminationDbClient.GetCommonExaminationHistoryListForVital(start011);
                List<Examination> result = response;

                var apiout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
                return apiout;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }



    }
}
