/*
 * Exposes HTTP POST actions that store and fetch examination records for several organ systems
 * through ExaminationDbClient. Every action follows the same path. It reads the whole request body
 * as text and parses it as JSON with Newtonsoft, into either the record type or a small key/value
 * map. It then makes one awaited call on ExaminationDbClient and wraps the result in a
 * CommonDataOut, whose Data is the result serialized to JSON and passed through
 * Common.EncryptAPIData_unicode. Create actions report success when the returned long is above
 * zero, and Get actions when a record object comes back. An exception inside a handler is logged
 * with Serilog and becomes a StatusCode 0 reply with no Data.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        #region "Nose"
        /// <summary>
        /// Looks up the nose record for one source; ActionName sets the name routing uses for this
        /// action instead of the method name. The body must be a JSON object whose values are all
        /// integers, for example {"SourceId": 42}, which leads to GetNose(42). The key is matched
        /// case-sensitively, so "sourceId" raises KeyNotFoundException and ends in the fallback
        /// reply.
        /// </summary>
        [HttpPost]
        [ActionName("GetNose")]
        public async Task<CommonDataOut> GetNose()
        {
            CommonDataOut objData;
            // The empty map is replaced by the deserialization result. If the body is empty,
            // DeserializeObject returns null and the SourceId lookup below throws into the catch
            // block.
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                // Disposing the reader also closes the request body stream, so the body can be
                // read only once per request.
                using (StreamReader sr = new(Request.Body))
                {
                    // The text read here goes to the JSON parser unchanged; only the outgoing Data
                    // passes through the encryption helper.
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    // A value that cannot become a long, such as {"SourceId": "abc"}, makes
                    // Newtonsoft throw during conversion, and the catch block logs it.
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                Nose objNose = null;
                // The record comes back null when nothing matches, and that null still flows into
                // serialization below.
                objNose = await ExaminationDbClient.GetNose(request["SourceId"]);
                // StatusCode 1 with "Success" when a record exists, otherwise 0 with "No record
                // found!!!". In the not-found case Data holds the encrypted form of the JSON text
                // null, since SerializeObject(null) yields "null".
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objNose)),
                    StatusCode = objNose != null ? 1 : 0,
                    StatusMessage = objNose != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                // The exception message is also used as the Serilog message template, and the full
                // exception is attached so the stack trace is kept.
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception: Data is left unset and the fixed message asks the
            // caller to retry.
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion
        #region "Throat"
        /// <summary>
        /// Stores a throat finding sent as a JSON Throat object. It returns the long produced by
        /// ExaminationDbClient.CreateThroat, serialized and encrypted in Data.
        /// </summary>
        [HttpPost]
        [ActionName("CreateThroat")]
        public async Task<CommonDataOut> CreateThroat()
        {
            CommonDataOut objData;
            // Replaced by the parsed body. An empty body makes DeserializeObject return null, and
            // that null, not this default instance, is what reaches CreateThroat.
            Throat request = new();
            try
            {
                // Output stays 0 unless the database call returns a value; a result of 0 or below
                // is reported as a failure.
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Throat>(requestData);
                }
                Output = await ExaminationDbClient.CreateThroat(request);

                // Success is judged only by Output being positive. For example, 17 gives
                // StatusCode 1 and Data holding the encrypted text 17, while 0 gives StatusCode 0.
                // The message reads "No record found!!!" even on this create path.
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Same request and reply shape as GetNose: an integer SourceId in a JSON object picks the
        /// throat record, and a null result gives StatusCode 0.
        /// </summary>
        [HttpPost]
        [ActionName("GetThroat")]
        public async Task<CommonDataOut> GetThroat()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                Throat objThroat = null;
                // Only the SourceId entry is read; any other integer entries in the body are
                // accepted and ignored.
                objThroat = await ExaminationDbClient.GetThroat(request["SourceId"]);
                // Callers tell a miss from a hit by StatusCode, because Data is filled in both
                // cases.
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objThroat)),
                    StatusCode = objThroat != null ? 1 : 0,
                    StatusMessage = objThroat != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion

        #region"Eye"
        /// <summary>
        /// Stores an eye finding from a JSON Eye object. The reply rules match CreateThroat, with
        /// StatusCode 1 only for a positive returned value.
        /// </summary>
        [HttpPost]
        [ActionName("CreateEye")]
        public async Task<CommonDataOut> CreateEye()
        {
            CommonDataOut objData;
            Eye request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Eye>(requestData);
                }
                // No field of the parsed Eye is checked in this method; the value returned by
                // CreateEye alone decides the status.
                Output = await ExaminationDbClient.CreateEye(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Unlike the single-key lookups, the eye record is chosen by both SourceId and SideId. The
        /// body is read as a map of strings, so each value is converted explicitly.
        /// </summary>
        [HttpPost]
        [ActionName("GetEye")]
        public async Task<CommonDataOut> GetEye()
        {
            CommonDataOut objData;
            try
            {
                string requestData;
                // Values are typed as string here, and Convert.ToInt64 and Convert.ToInt32 below
                // turn them into numbers.
                Dictionary<string, string> request;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestData);
                }
                Eye objEye = null;
                // Trace: {"SourceId": "42", "SideId": "2"} calls GetEye(42, 2). A JSON null for
                // either value converts to 0. Text like "left" throws FormatException, a SideId
                // beyond the int range throws OverflowException, and a missing key throws
                // KeyNotFoundException; each ends in the fallback reply.
                objEye = await ExaminationDbClient.GetEye(Convert.ToInt64(request["SourceId"]), Convert.ToInt32(request["SideId"]));
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objEye)),
                    StatusCode = objEye != null ? 1 : 0,
                    StatusMessage = objEye != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion

        #region "Skin"
        /// <summary>
        /// Stores a skin finding from a JSON Skin object through ExaminationDbClient.CreateSkin,
        /// using the positive-result rule for StatusCode.
        /// </summary>
        [HttpPost]
        [ActionName("CreateSkin")]
        public async Task<CommonDataOut> CreateSkin()
        {
            CommonDataOut objData;
            Skin request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    // With an empty body this yields null, which is passed on to CreateSkin as is.
                    request = JsonConvert.DeserializeObject<Skin>(requestData);
                }
                Output = await ExaminationDbClient.CreateSkin(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Fetches the skin record for the integer SourceId in the body. The reply is 1 and
        /// "Success" with the record, or 0 with the encrypted "null" text.
        /// </summary>
        [HttpPost]
        [ActionName("GetSkin")]
        public async Task<CommonDataOut> GetSkin()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                Skin objSkin = null;
                objSkin = await ExaminationDbClient.GetSkin(request["SourceId"]);
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objSkin)),
                    StatusCode = objSkin != null ? 1 : 0,
                    StatusMessage = objSkin != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion
        #region "Locomotor system"

        /// <summary>
        /// Stores a locomotor system finding parsed from the body. The returned long goes back
        /// serialized and encrypted, and decides StatusCode by being above zero.
        /// </summary>
        [HttpPost]
        [ActionName("CreateLocomotorSystem")]
        public async Task<CommonDataOut> CreateLocomotorSystem()
        {
            CommonDataOut objData;
            LocomotorSystem request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<LocomotorSystem>(requestData);
                }
                // An exception from this database call is caught below just like a parse error,
                // and both yield the same generic retry reply, so StatusCode alone does not tell
                // them apart.
                Output = await ExaminationDbClient.CreateLocomotorSystem(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Looks up the locomotor system record by SourceId, following the same single-key pattern
        /// as GetNose.
        /// </summary>
        [HttpPost]
        [ActionName("GetLocomotorSystem")]
        public async Task<CommonDataOut> GetLocomotorSystem()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                LocomotorSystem objLocomotorSystem = null;
                objLocomotorSystem = await ExaminationDbClient.GetLocomotorSystem(request["SourceId"]);
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objLocomotorSystem)),
                    StatusCode = objLocomotorSystem != null ? 1 : 0,
                    StatusMessage = objLocomotorSystem != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region "Nerve Central"
        /// <summary>
        /// Stores a central nerve finding. In this file only this create action falls back to the
        /// default-constructed NerveCentral when the body parses to null, so CreateNerveCentral
        /// receives an object rather than null.
        /// </summary>
        [HttpPost]
        [ActionName("CreateNerveCentral")]
        public async Task<CommonDataOut> CreateNerveCentral()
        {
            CommonDataOut objData;
            NerveCentral request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    // An empty body or the literal null makes DeserializeObject return null. The
                    // ?? keeps the instance created above, so the database call gets a record with
                    // default field values.
                    request = JsonConvert.DeserializeObject<NerveCentral>(requestData) ?? request;
                }
                Output = await ExaminationDbClient.CreateNerveCentral(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the central nerve record for the integer SourceId. A body without that key, or
        /// with a non-integer value, ends in the fallback reply.
        /// </summary>
        [HttpPost]
        [ActionName("GetNerveCentral")]
        public async Task<CommonDataOut> GetNerveCentral()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                NerveCentral objNerveCentral = null;
                objNerveCentral = await ExaminationDbClient.GetNerveCentral(request["SourceId"]);
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objNerveCentral)),
                    StatusCode = objNerveCentral != null ? 1 : 0,
                    StatusMessage = objNerveCentral != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region "Nerve Central Cranial"
        /// <summary>
        /// Stores a cranial nerve finding from a JSON NerveCentralCranial object; success means
        /// CreateNerveCentralCranial returned a positive value.
        /// </summary>
        [HttpPost]
        [ActionName("CreateNerveCentralCranial")]
        public async Task<CommonDataOut> CreateNerveCentralCranial()
        {
            CommonDataOut objData;
            NerveCentralCranial request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    // No null fallback here, unlike CreateNerveCentral: an empty body passes null
                    // to the database client.
                    request = JsonConvert.DeserializeObject<NerveCentralCranial>(requestData);
                }
                Output = await ExaminationDbClient.CreateNerveCentralCranial(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Like GetEye, the cranial record is keyed by SourceId and SideId, which are read as
        /// strings and then converted.
        /// </summary>
        [HttpPost]
        [ActionName("GetNerveCentralCranial")]
        public async Task<CommonDataOut> GetNerveCentralCranial()
        {
            CommonDataOut objData;
            try
            {
                string requestData;
                Dictionary<string, string> request;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestData);
                }
                NerveCentralCranial objNerveCentralCranial = null;
                // For {"SourceId": "7", "SideId": "1"} this calls GetNerveCentralCranial(7, 1). A
                // missing SideId key throws KeyNotFoundException rather than defaulting, while a
                // JSON null SideId becomes 0.
                objNerveCentralCranial = await ExaminationDbClient.GetNerveCentralCranial(Convert.ToInt64(request["SourceId"]), Convert.ToInt32(request["SideId"]));
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objNerveCentralCranial)),
                    StatusCode = objNerveCentralCranial != null ? 1 : 0,
                    StatusMessage = objNerveCentralCranial != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion

        #region "Nerve Autonomus"

        /// <summary>
        /// Stores a NerveAutonomus record parsed from the body and reports a positive returned
        /// value as success.
        /// </summary>
        [HttpPost]
        [ActionName("CreateNerveAutonomus")]
        public async Task<CommonDataOut> CreateNerveAutonomus()
        {
            CommonDataOut objData;
            NerveAutonomus request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<NerveAutonomus>(requestData);
                }
                // As in the other create actions, the parsed object is passed without checks, and
                // the database client's return value is the only outcome signal.
                Output = await ExaminationDbClient.CreateNerveAutonomus(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Single-key lookup by SourceId for the NerveAutonomus record, with the same rule that
        /// null means not found.
        /// </summary>
        [HttpPost]
        [ActionName("GetNerveAutonomus")]
        public async Task<CommonDataOut> GetNerveAutonomus()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                NerveAutonomus objNerveAutonomus = null;
                objNerveAutonomus = await ExaminationDbClient.GetNerveAutonomus(request["SourceId"]);
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objNerveAutonomus)),
                    StatusCode = objNerveAutonomus != null ? 1 : 0,
                    StatusMessage = objNerveAutonomus != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region "Genitor Urinary"
        /// <summary>
        /// Stores a GenitorUrinary record from the JSON body; StatusCode is 1 only when the
        /// returned long is greater than zero.
        /// </summary>
        [HttpPost]
        [ActionName("CreateGenitorUrinary")]
        public async Task<CommonDataOut> CreateGenitorUrinary()
        {
            CommonDataOut objData;
            GenitorUrinary request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<GenitorUrinary>(requestData);
                }
                Output = await ExaminationDbClient.CreateGenitorUrinary(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Fetches the GenitorUrinary record for the integer SourceId in the body.
        /// </summary>
        [HttpPost]
        [ActionName("GetGenitorUrinary")]
        public async Task<CommonDataOut> GetGenitorUrinary()
        {
            CommonDataOut objData;
            Dictionary<string, long> request = [];
            try
            {
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    // Every value in the body must be an integer, since the whole object is parsed
                    // into a map of longs even though only SourceId is read.
                    request = JsonConvert.DeserializeObject<Dictionary<string, long>>(requestData);
                }
                GenitorUrinary objGenitorUrinary = null;
                objGenitorUrinary = await ExaminationDbClient.GetGenitorUrinary(request["SourceId"]);
                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objGenitorUrinary)),
                    StatusCode = objGenitorUrinary != null ? 1 : 0,
                    StatusMessage = objGenitorUrinary != null ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region "Genitor Urinary Kidney"

        /// <summary>
        /// Stores a GenitorUrinaryKidney record. The parsed body goes straight to the database
        /// client, and the returned long drives both Data and StatusCode.
        /// </summary>
        [HttpPost]
        [ActionName("CreateGenitorUrinaryKidney")]
        public async Task<CommonDataOut> CreateGenitorUrinaryKidney()
        {
            CommonDataOut objData;
            GenitorUrinaryKidney request = new();
            try
            {
                long Output = 0;
                string requestData;
                using (StreamReader sr = new(Request.Body))
                {
                    var encryptedJsonString = await sr.ReadToEndAsync();
                    requestData = encryptedJsonString;
                    request = JsonConvert.DeserializeObject<GenitorUrinaryKidney>(requestData);
                }
                // A zero or negative return gives StatusCode 0 with that value still in Data. An
                // exception gives the retry reply without Data.
                Output = await ExaminationDbClient.CreateGenitorUrinaryKidney(request);

                objData = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? "Success" : "No record found!!!"
                };
                return objData;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objData = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
