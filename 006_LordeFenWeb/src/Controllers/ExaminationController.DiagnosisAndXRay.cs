/*
 * Handles examination endpoints that save and fetch clinical records such as GenitorUrinaryKidney,
 * GenitalOrganMale, GenitalOrganFemale, Endocrine, Diagnosis, DiagnosisSetup, XRayILO and Disease
 * past history, each through one ExaminationDbClient call. Most actions read the whole request
 * body as JSON and parse it into an entity or a small key dictionary. Each result is serialized,
 * passed through Common.EncryptAPIData_unicode and wrapped in CommonDataOut. StatusCode 1 marks a
 * non-null entity, an id above zero or a non-empty list, and anything else gives 0. Exceptions
 * raised inside an action are logged through Serilog and turned into StatusCode 0 with no Data.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Looks up one record by two keys. Unlike the other lookups, the body is parsed into a
        /// string dictionary and the keys are converted afterwards: {"SourceId":"42","SideId":"1"}
        /// gives 42L and 1. The dictionary compares keys case-sensitively, so a body with
        /// "sourceId" has no SourceId entry and the indexer throws into the catch block.
        /// </summary>
        [HttpPost]
        [ActionName("GetGenitorUrinaryKidney")]
        public async Task<CommonDataOut> GetGenitorUrinaryKidney()
        {
            CommonDataOut RXModel;
            try
            {
                Dictionary<string, string> _param = new Dictionary<string, string>();
                // The body is read to the end as text and then parsed with Json.NET, so the type
                // passed to DeserializeObject decides its expected shape. Disposing the reader
                // also disposes Request.Body, so the body is consumed once here.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, string>>(str);
                }
                GenitorUrinaryKidney example = null;
                // Convert.ToInt32 throws FormatException for a non-numeric SideId and
                // OverflowException for one past the Int32 range, and either ends in the generic
                // failure response. A JSON null value converts to 0 instead of throwing.
                example = await ExaminationDbClient.GetGenitorUrinaryKidney(Convert.ToInt64(_param["SourceId"]), Convert.ToInt32(_param["SideId"]));
                // A null result still serializes to the JSON text null, which is encrypted into
                // Data alongside StatusCode 0. Clients therefore have to check StatusCode before
                // trusting the decrypted payload.
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                // The exception detail stays in the log. The response carries only the fixed retry
                // message and leaves Data unset.
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0,  StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Saves a GenitalOrganMale posted as a JSON object and answers with the id
        /// ExaminationDbClient returns. That id is serialized and encrypted like any other payload,
        /// so the client decrypts Data to read it, for example the text 57 for id 57.
        /// </summary>
        [HttpPost]
        [ActionName("CreateGenitalOrganMale")]
        public async Task<CommonDataOut> CreateGenitalOrganMale()
        {
            CommonDataOut RXModel;
            // This instance is replaced by the deserialized body. An empty body makes
            // DeserializeObject return null, and that null is what reaches CreateGenitalOrganMale.
            GenitalOrganMale genitalOrganMaleData = new GenitalOrganMale();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    genitalOrganMaleData = JsonConvert.DeserializeObject<GenitalOrganMale>(str);
                }
                InsertedId = await ExaminationDbClient.CreateGenitalOrganMale(genitalOrganMaleData);
                // Only an id above zero counts as success. A result of 0 or below yields
                // StatusCode 0 with the same not-found message the lookups use, while Data still
                // carries the encrypted number.
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0), StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Fetches the GenitalOrganMale for one SourceId. The body is parsed straight into long
        /// values, for example {"SourceId":42}, and any extra keys are parsed but ignored.
        /// </summary>
        [HttpPost]
        [ActionName("GetGenitalOrganMale")]
        public async Task<CommonDataOut> GetGenitalOrganMale()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                GenitalOrganMale example = null;
                // A body without SourceId raises KeyNotFoundException at this indexer, which the
                // catch block turns into StatusCode 0.
                example = await ExaminationDbClient.GetGenitalOrganMale(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Follows the same save flow as CreateGenitalOrganMale for a GenitalOrganFemale. Success
        /// again means ExaminationDbClient returned an id above zero.
        /// </summary>
        [HttpPost]
        [ActionName("CreateGenitalOrganFemale")]
        public async Task<CommonDataOut> CreateGenitalOrganFemale()
        {
            CommonDataOut RXModel;
            GenitalOrganFemale genitalOrganFemaleData = new GenitalOrganFemale();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    genitalOrganFemaleData = JsonConvert.DeserializeObject<GenitalOrganFemale>(str);
                }
                InsertedId = await ExaminationDbClient.CreateGenitalOrganFemale(genitalOrganFemaleData);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0),  StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Returns the GenitalOrganFemale stored for the SourceId in the body. When none exists, it
        /// returns StatusCode 0 and an encrypted null.
        /// </summary>
        [HttpPost]
        [ActionName("GetGenitalOrganFemale")]
        public async Task<CommonDataOut> GetGenitalOrganFemale()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                GenitalOrganFemale example = null;
                example = await ExaminationDbClient.GetGenitalOrganFemale(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Stores an Endocrine record from the JSON body. Json.NET matches body property names to
        /// Endocrine members case-insensitively, and it skips names with no matching member instead
        /// of rejecting the request.
        /// </summary>
        [HttpPost]
        [ActionName("CreateEndocrine")]
        public async Task<CommonDataOut> CreateEndocrine()
        {
            CommonDataOut RXModel;
            Endocrine EndocrineData = new Endocrine();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    EndocrineData = JsonConvert.DeserializeObject<Endocrine>(str);
                }
                // The action does no checking of EndocrineData before the save. The reply depends
                // only on the id CreateEndocrine returns.
                InsertedId = await ExaminationDbClient.CreateEndocrine(EndocrineData);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0),  StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Reads the Endocrine record for SourceId. That key is the only value used from the body.
        /// </summary>
        [HttpPost]
        [ActionName("GetEndocrine")]
        public async Task<CommonDataOut> GetEndocrine()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                Endocrine example = null;
                example = await ExaminationDbClient.GetEndocrine(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Saves a Diagnosis and reports the id ExaminationDbClient returns for it.
        /// </summary>
        [HttpPost]
        [ActionName("CreateDiagnosis")]
        public async Task<CommonDataOut> CreateDiagnosis()
        {
            CommonDataOut RXModel;
            Diagnosis DiagnosisData = new Diagnosis();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    DiagnosisData = JsonConvert.DeserializeObject<Diagnosis>(str);
                }
                InsertedId = await ExaminationDbClient.CreateDiagnosis(DiagnosisData);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0),  StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Loads the Diagnosis linked to SourceId. This action returns a single object, not a list.
        /// </summary>
        [HttpPost]
        [ActionName("GetDiagnosis")]
        public async Task<CommonDataOut> GetDiagnosis()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                Diagnosis example = null;
                example = await ExaminationDbClient.GetDiagnosis(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Saves a DiagnosisSetup record. Its flow and success rule match CreateDiagnosis, with the
        /// body parsed as DiagnosisSetup.
        /// </summary>
        [HttpPost]
        [ActionName("CreateDiagnosisSetup")]
        public async Task<CommonDataOut> CreateDiagnosisSetup()
        {
            CommonDataOut RXModel;
            DiagnosisSetup DiagnosisData = new DiagnosisSetup();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    DiagnosisData = JsonConvert.DeserializeObject<DiagnosisSetup>(str);
                }
                InsertedId = await ExaminationDbClient.CreateDiagnosisSetup(DiagnosisData);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0),  StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Returns the DiagnosisSetup for SourceId, or StatusCode 0 when ExaminationDbClient gives
        /// null.
        /// </summary>
        [HttpPost]
        [ActionName("GetDiagnosisSetup")]
        public async Task<CommonDataOut> GetDiagnosisSetup()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                DiagnosisSetup example = null;
                example = await ExaminationDbClient.GetDiagnosisSetup(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Stores one XRayILO reading posted as a JSON object and returns the id
        /// ExaminationDbClient produces.
        /// </summary>
        [HttpPost]
        [ActionName("CreateXrayILO")]
        public async Task<CommonDataOut> CreateXrayILO()
        {
            CommonDataOut RXModel;
            XRayILO XrayIloDataObject = new XRayILO();
            try
            {
                long InsertedId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    XrayIloDataObject = JsonConvert.DeserializeObject<XRayILO>(str);
                }
                InsertedId = await ExaminationDbClient.CreateXrayILO(XrayIloDataObject);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InsertedId)), StatusCode = (InsertedId > 0 ? 1 : 0),  StatusMessage = (InsertedId > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// The data returned is the single XRayILO object ExaminationDbClient yields for SourceId,
        /// serialized whole, or null when there is none.
        /// </summary>
        [HttpPost]
        [ActionName("GetXRayILOReadCount")]
        public async Task<CommonDataOut> GetXRayILOReadCount()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                XRayILO example = null;
                example = await ExaminationDbClient.GetXRayILOReadCount(_param["SourceId"]);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example != null ? 1 : 0),  StatusMessage = (example != null ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Unlike the other actions here, this one takes its input as a parameter filled by ASP.NET
        /// Core model binding before the method runs, so the body is not read by hand. The bound
        /// XRayILO is passed unchanged to GetXRayILOList as the query input.
        /// </summary>
        [HttpPost]
        [ActionName("GetXRayILOList")]
        public async Task<CommonDataOut> GetXRayILOList(XRayILO XrayIloDataObject)
        {
            CommonDataOut RXModel;
            try
            {
                List<XRayILO> example = new List<XRayILO>();
                example = await ExaminationDbClient.GetXRayILOList(XrayIloDataObject);
                // Success depends on Count, so a null list from ExaminationDbClient throws here
                // and ends in the catch block. An empty list gives StatusCode 0 with an encrypted
                // [] in Data.
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(example)), StatusCode = (example.Count > 0 ? 1 : 0),  StatusMessage = (example.Count > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Removes one XRayILO entry. The action is mapped to HTTP DELETE yet still reads a JSON
        /// body, so the client must send one such as {"XrayILoId":9}, with exactly that key casing.
        /// </summary>
        [HttpDelete]
        [ActionName("RemoveXrayILOData")]
        public async Task<CommonDataOut> RemoveXrayILOData()
        {
            CommonDataOut RXModel;
            Dictionary<string, long> _param = new Dictionary<string, long>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    _param = JsonConvert.DeserializeObject<Dictionary<string, long>>(str);
                }
                long result = 0;
                result = await ExaminationDbClient.RemoveXrayILOData(_param["XrayILoId"]);
                // A result above zero is success. Zero reports the not-found message, with the
                // encrypted 0 still placed in Data.
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = (result > 0 ? 1 : 0),  StatusMessage = (result > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Creates past-history entries from a JSON array of Disease objects, for example
        /// [{...},{...}]. The first argument to CreatePastHistory is the Disease constructed just
        /// above with default property values, so everything the client sends travels in the list.
        /// </summary>
        [HttpPost]
        [ActionName("CreatePastHistory")]
        public async Task<CommonDataOut> CreatePastHistory()
        {
            Disease PastHistoryData = new Disease();
            CommonDataOut RXModel;
            try
            {
                List<Disease> sicknesses= new List<Disease> ();
                long result = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    // A body that is a JSON object instead of an array cannot become
                    // List<Disease>. It throws here and returns the generic failure.
                    sicknesses = JsonConvert.DeserializeObject<List<Disease>>(str);
                }
                result = await ExaminationDbClient.CreatePastHistory(PastHistoryData, sicknesses);
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = (result > 0 ? 1 : 0),  StatusMessage = (result > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Adds detail rows for a history id. The Disease list and HistoryId arrive in one untyped
        /// dictionary and are converted separately before the single ExaminationDbClient call.
        /// </summary>
        [HttpPost]
        [ActionName("CreatePastHistoryDetaile")]
        public async Task<CommonDataOut> CreatePastHistoryDetaile()
        {
            CommonDataOut RXModel;
            Dictionary<string, object> _param = new Dictionary<string, object>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    // The body must be a JSON object with an array of Disease and a history id, for
                    // example {"PastHistoryList":[{...}],"HistoryId":1}. A list of any other shape
                    // fails conversion below.
                    _param = JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
                }
                long result = 0;
                // Json.NET stores the nested array as a JToken and an integer as a boxed long,
                // which is why the JToken cast and Convert.ToInt32 are needed. A HistoryId such as
                // 3000000000 overflows Int32, and a missing key throws KeyNotFoundException, both
                // ending in the catch block.
                result = await ExaminationDbClient.CreatePastHistoryDetaile(((JToken)_param["PastHistoryList"]).ToObject<List<Disease>>().ToList(), Convert.ToInt32(_param["HistoryId"]));
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = (result > 0 ? 1 : 0),  StatusMessage = (result > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
        /// <summary>
        /// Returns the past-history entries that ExaminationDbClient finds for a Disease posted as
        /// the filter. The whole deserialized object goes to GetPastHistoryDetails unchanged.
        /// </summary>
        [HttpPost]
        [ActionName("GetPastHistoryDetails")]
        public async Task<CommonDataOut> GetPastHistoryDetails()
        {
            CommonDataOut RXModel;
            try
            {
                Disease PastHistoryDetails = new Disease();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string value = await sr.ReadToEndAsync();
                    string str = value;
                    PastHistoryDetails = JsonConvert.DeserializeObject<Disease>(str);
                }
                List<Disease> PastHistory = new List<Disease>();
                PastHistory = await ExaminationDbClient.GetPastHistoryDetails(PastHistoryDetails);
                // A null list would throw at Count. An empty one yields StatusCode 0 with Data
                // holding an encrypted empty array.
                RXModel = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PastHistory)), StatusCode = (PastHistory.Count > 0 ? 1 : 0),  StatusMessage = (PastHistory.Count > 0 ? "Success" : "No record found!!!") };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                RXModel = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return RXModel;
        }
    }
}
