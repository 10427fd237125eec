/*
 * Serves examination endpoints for allergy deletion, chief complaints, vitals, history, test
 * parameters and existing diseases, and every action follows one shape. It reads the raw request
 * body as text, deserializes it with Newtonsoft.Json into a dictionary or an entity, passes the
 * values to the matching ExaminationDbClient method, and wraps the result in a CommonDataOut. When
 * the call succeeds, the result is serialized to JSON, passed through
 * Common.EncryptAPIData_unicode into Data, and StatusCode is set to 1 or 0 depending on whether
 * the result counts as found. Any exception is logged through Serilog and turns into StatusCode 0
 * with "Please try again" and no Data; this includes a missing key, a bad number, or a null result
 * whose Count is read. The actions keep no state of their own beyond the ExaminationDbClient
 * member and need no call order, though the detail create actions take an id alongside their list.
 */
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Routing matches the ActionName value, so renaming the method alone leaves the route
        /// unchanged. Although this is an HTTP DELETE, its three ids come from a JSON body rather
        /// than from the URL or the query string.
        /// </summary>
        [HttpDelete]
        [ActionName("DeleteAllergyRecord")]
        public async Task<CommonDataOut> DeleteAllergyRecord()
        {
            // The initial null is never returned, because every path below assigns a new
            // CommonDataOut before returning.
            CommonDataOut commonOut = null;

            // Every failure inside this block ends in the single catch below, from reading and
            // parsing the body to the data call itself. The outcome is reported through StatusCode
            // in the returned body, and no exception leaves the action.
            try
            {
                long Output = 0;
                Dictionary<string, long> req;
                string input;
                // The body is read to the end as one string before any parsing. By StreamReader's
                // default, disposing the reader also disposes Request.Body, so nothing later in
                // this request can read the body again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // Deserializing into Dictionary<string, long> requires every value in the body
                    // to be readable as a long; any other value throws here, and the caller gets
                    // "Please try again". An empty body yields a null dictionary, and the indexer
                    // below then throws.
                    req = JsonConvert.DeserializeObject<Dictionary<string, long>>(input);

                }
                // ParticipantId, ParticipantSourceTypeId and AreaId must all be present, because a
                // missing key throws KeyNotFoundException. Only a result above zero counts as
                // success. For {"ParticipantId":5,"ParticipantSourceTypeId":2,"AreaId":3}, a
                // result of 1 gives StatusCode 1 with the Success message, while 0 gives
                // StatusCode 0 with "No record found!!!".
                Output = await ExaminationDbClient.DeleteAllergyRecord(req["ParticipantId"], req["ParticipantSourceTypeId"], req["AreaId"]);
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                // Only the exception is logged, not the request body, so the log shows the failure
                // but not the input that caused it.
                Log.Error(ex, ex.Message);
            }
            // This point is reached only after an exception. Data is left unset here, unlike the
            // not-found case, which still carries serialized output.
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Takes OrgId and CurrentAlphabet as strings and returns a list of ChiefComplaintMaster.
        /// </summary>
        [HttpPost]
        [ActionName("GetChiefComplaintTypeList")]
        public async Task<CommonDataOut> GetChiefComplaintTypeList()
        {
            CommonDataOut commonOut = null;

            try
            {
                List<ChiefComplaintMaster> chiefComplaintMasters = new List<ChiefComplaintMaster>();
                Dictionary<string, string> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // Values are read as strings, so OrgId is converted afterwards, while
                    // CurrentAlphabet is passed through unchanged even when it is null or empty.
                    req = JsonConvert.DeserializeObject<Dictionary<string, string>>(input);

                }
                // Convert.ToInt32 turns a null OrgId into 0 and throws FormatException for text
                // such as "abc", which ends in the catch block. A null list from the data call
                // makes Count throw below, so that case also reports "Please try again" rather
                // than "No record found!!!".
                chiefComplaintMasters = await ExaminationDbClient.GetChiefComplaintTypeList(Convert.ToInt32(req["OrgId"]), req["CurrentAlphabet"]);

                // An empty list still fills Data, since "[]" is serialized and passed through
                // Common.EncryptAPIData_unicode while StatusCode is 0.
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(chiefComplaintMasters)),
                    StatusCode = chiefComplaintMasters.Count > 0 ? 1 : 0,
                    StatusMessage = chiefComplaintMasters.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                // The same log-and-fallback pattern repeats in every action, so changing the
                // fallback message means editing each copy.
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Saves one ChiefComplaints object together with a list of ChiefComplaints in a single
        /// data call; the route uses the exact spelling given in ActionName.
        /// </summary>
        [HttpPost]
        [ActionName("CreateChiefComplaits")]
        public async Task<CommonDataOut> CreateChiefComplaits()
        {
            CommonDataOut commonOut = null;

            try
            {
                long Output = 0;
                List<ChiefComplaints> chiefComplaint;
                ChiefComplaints ChiefComplaintMaster;
                Dictionary<string, object> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // The body is parsed twice. First it goes into a loose dictionary, whose
                    // nested array and object values come back as Newtonsoft tokens. Then each
                    // token's ToString() gives its JSON text, which is deserialized into the real
                    // types. The expected shape is
                    // {"ChiefComplaintList":[...],"ChiefComplaintData":{...}}.
                    req = JsonConvert.DeserializeObject<Dictionary<string, object>>(input);
                    // A missing key throws KeyNotFoundException, and a key whose JSON value is
                    // null makes ToString() fail on null; both cases go to the catch block.
                    chiefComplaint = JsonConvert.DeserializeObject<List<ChiefComplaints>>(req["ChiefComplaintList"].ToString());
                    ChiefComplaintMaster = JsonConvert.DeserializeObject<ChiefComplaints>(req["ChiefComplaintData"].ToString());
                }
                // The single object comes first and the list second, and success is judged only by
                // the returned number being above zero.
                Output = await ExaminationDbClient.CreateChiefComplaits(ChiefComplaintMaster, chiefComplaint);
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Sends a list of ChiefComplaints together with a ChiefComplaintId taken from the same
        /// body.
        /// </summary>
        [HttpPost]
        [ActionName("CreateChiefComplaintDetail")]
        public async Task<CommonDataOut> CreateChiefComplaintDetail()
        {
            CommonDataOut commonOut = null;
            try
            {
                List<ChiefComplaints> chiefComplaint;
                long Output = 0;
                Dictionary<string, object> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    req = JsonConvert.DeserializeObject<Dictionary<string, object>>(input);
                    // Only ChiefComplaintList goes through the second parse, while
                    // ChiefComplaintId is read straight from the dictionary below.
                    chiefComplaint = JsonConvert.DeserializeObject<List<ChiefComplaints>>(req["ChiefComplaintList"].ToString());
                }
                // Newtonsoft stores a JSON integer in an object dictionary as a boxed long. So 42
                // converts to 42, the string "42" also converts to 42, and a JSON null becomes 0
                // through Convert.ToInt64, while a nested object or array cannot be converted and
                // throws.
                Output = await ExaminationDbClient.CreateChiefComplaintDetail(chiefComplaint, Convert.ToInt64(req["ChiefComplaintId"]));

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }


        /// <summary>
        /// Looks up one chief complaint, using a ChiefComplaints object sent as the whole body.
        /// </summary>
        [HttpPost]
        [ActionName("GetChiefComplaint")]
        public async Task<CommonDataOut> GetChiefComplaint()
        {
            CommonDataOut commonOut = null;

            try
            {
                ChiefComplaints chiefComplaints = null;
                ChiefComplaints details;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // The body is the filter object itself, not a wrapper dictionary. An empty
                    // body gives a null details object, which is passed to the data call as is.
                    details = JsonConvert.DeserializeObject<ChiefComplaints>(input);
                }
                chiefComplaints = await ExaminationDbClient.GetChiefComplaint(details);

                // A single-object lookup reports not-found by null rather than by Count. When the
                // result is null, SerializeObject yields the text "null", so Data is still filled
                // while StatusCode is 0.
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(chiefComplaints)),
                    StatusCode = chiefComplaints != null ? 1 : 0,
                    StatusMessage = chiefComplaints != null ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Takes the same request shape as GetChiefComplaint but returns a list, so success depends
        /// on the list having at least one entry.
        /// </summary>
        [HttpPost]
        [ActionName("GetChiefComplaintsDetails")]
        public async Task<CommonDataOut> GetChiefComplaintsDetails()
        {
            CommonDataOut commonOut = null;

            try
            {
                ChiefComplaints details;
                // The empty list created here is replaced by the data call's result and never
                // reaches the response; a null result throws at Count and ends in "Please try
                // again".
                List<ChiefComplaints> chiefComplaints = new List<ChiefComplaints>();
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    details = JsonConvert.DeserializeObject<ChiefComplaints>(input);
                }
                chiefComplaints = await ExaminationDbClient.GetChiefComplaintsDetails(details);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(chiefComplaints)),
                    StatusCode = chiefComplaints.Count > 0 ? 1 : 0,
                    StatusMessage = chiefComplaints.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Fetches one Vital for a SourceId and an OrgId; the local named chiefComplaints holds a
        /// Vital.
        /// </summary>
        [HttpPost]
        [ActionName("GetVital")]
        public async Task<CommonDataOut> GetVital()
        {
            CommonDataOut commonOut = null;

            try
            {
                Vital chiefComplaints = null;
                Dictionary<string, string> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    req = JsonConvert.DeserializeObject<Dictionary<string, string>>(input);

                }
                // SourceId is converted to long and OrgId to int. An OrgId above 2147483647 throws
                // OverflowException, a non-numeric string throws FormatException, and a null
                // string converts to 0 for either value.
                chiefComplaints = await ExaminationDbClient.GetVital(Convert.ToInt64(req["SourceId"]), Convert.ToInt32(req["OrgId"]));

                // As in GetChiefComplaint, a null Vital yields StatusCode 0, with "null"
                // serialized into Data.
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(chiefComplaints)),
                    StatusCode = chiefComplaints != null ? 1 : 0,
                    StatusMessage = chiefComplaints != null ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Saves a Vital deserialized from the whole body, and success means the data call returned
        /// a number above zero.
        /// </summary>
        [HttpPost]
        [ActionName("CreateVitals")]
        public async Task<CommonDataOut> CreateVitals()
        {
            CommonDataOut commonOut = null;
            try
            {
                long Output = 0;
                Vital chiefComplaints;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // A field missing from the JSON keeps the value the Vital object already had,
                    // because Newtonsoft sets only the properties present in the body.
                    chiefComplaints = JsonConvert.DeserializeObject<Vital>(input);
                }
                Output = await ExaminationDbClient.CreateVitals(chiefComplaints);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Returns the Vital list for SourceId, OrgId and MainTypeId, all three of which are
        /// required keys in a string dictionary.
        /// </summary>
        [HttpPost]
        [ActionName("GetVitalHistory")]
        public async Task<CommonDataOut> GetVitalHistory()
        {
            CommonDataOut commonOut = null;

            try
            {
                List<Vital> Output;
                Dictionary<string, string> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    req = JsonConvert.DeserializeObject<Dictionary<string, string>>(input);

                }
                // OrgId and MainTypeId are narrowed to int while SourceId stays long. For
                // {"SourceId":"900","OrgId":"1","MainTypeId":"2"}, the call is
                // GetVitalHistory(900, 1, 2).
                Output = await ExaminationDbClient.GetVitalHistory(Convert.ToInt64(req["SourceId"]), Convert.ToInt32(req["OrgId"]), Convert.ToInt32(req["MainTypeId"]));

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output.Count > 0 ? 1 : 0,
                    StatusMessage = Output.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Returns Vital rows filtered by six numeric keys sent as one JSON object.
        /// </summary>
        [HttpPost]
        [ActionName("GetHistory")]
        public async Task<CommonDataOut> GetHistory()
        {
            CommonDataOut commonOut = null;

            try
            {
                List<Vital> Output = null;
                Dictionary<string, long> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // All six values are parsed as long first, so a value that is not an integer
                    // fails here, before any narrowing.
                    req = JsonConvert.DeserializeObject<Dictionary<string, long>>(input);

                }
                // Convert.ToInt32 narrows OrgId, TypeId, ParameterTypeId and GenderId from long to
                // int, and it throws OverflowException for a value outside the int range, such as
                // 3000000000. ParticipantSourceTypeId and ParticipantSourceId are passed as long
                // with no conversion.
                Output = await ExaminationDbClient.GetHistory(Convert.ToInt32(req["OrgId"]), req["ParticipantSourceTypeId"], req["ParticipantSourceId"], Convert.ToInt32(req["TypeId"]), Convert.ToInt32(req["ParameterTypeId"]), Convert.ToInt32(req["GenderId"]));
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output.Count > 0 ? 1 : 0,
                    StatusMessage = Output.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Returns TestParameter rows for a TypeId and an OrgId.
        /// </summary>
        [HttpPost]
        [ActionName("GetTestParameterListForHistoryMultiple")]
        public async Task<CommonDataOut> GetTestParameterListForHistoryMultiple()
        {
            CommonDataOut commonOut = null;
            try
            {
                List<TestParameter> Output = null;
                Dictionary<string, int> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    // Parsing into Dictionary<string, int> checks the range during
                    // deserialization, so a value beyond the int limits fails here and the two
                    // values need no further conversion.
                    req = JsonConvert.DeserializeObject<Dictionary<string, int>>(input);

                }
                Output = await ExaminationDbClient.GetTestParameterListForHistoryMultiple(req["TypeId"], req["OrgId"]);
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output.Count > 0 ? 1 : 0,
                    StatusMessage = Output.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Works like CreateChiefComplaits but for Disease: it takes one ExistingDiseaseData object
        /// plus an ExistingDiseaseList array, each re-parsed from its token text.
        /// </summary>
        [HttpPost]
        [ActionName("CreateExistingDisease")]
        public async Task<CommonDataOut> CreateExistingDisease()
        {
            CommonDataOut commonOut = null;

            try
            {
                Disease existingDisease;
                List<Disease> chiefComplaint;
                long Output = 0;
                Dictionary<string, object> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    req = JsonConvert.DeserializeObject<Dictionary<string, object>>(input);
                    // The list is stored in a variable named chiefComplaint but holds Disease
                    // entries. A missing or null ExistingDiseaseList or ExistingDiseaseData ends
                    // in the catch block.
                    chiefComplaint = JsonConvert.DeserializeObject<List<Disease>>(req["ExistingDiseaseList"].ToString());
                    existingDisease = JsonConvert.DeserializeObject<Disease>(req["ExistingDiseaseData"].ToString());

                }
                // Argument order matters here: the single Disease comes first, then the list.
                Output = await ExaminationDbClient.CreateExistingDisease(existingDisease, chiefComplaint);
                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Works like CreateChiefComplaintDetail: it takes a Disease list plus an
        /// ExistingDiseaseId, and the route keeps the spelling given in ActionName.
        /// </summary>
        [HttpPost]
        [ActionName("CreateExistingDiseaseDetaile")]
        public async Task<CommonDataOut> CreateExistingDiseaseDetaile()
        {
            CommonDataOut commonOut = null;

            try
            {
                long Output = 0;
                List<Disease> existingDisease;
                Dictionary<string, object> req;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    req = JsonConvert.DeserializeObject<Dictionary<string, object>>(input);
                    existingDisease = JsonConvert.DeserializeObject<List<Disease>>(req["ExistingDiseaseList"].ToString());
                }
                // ExistingDiseaseId follows the same Convert.ToInt64 rules as ChiefComplaintId: a
                // boxed long or a numeric string converts, null becomes 0, and a nested value
                // throws.
                Output = await ExaminationDbClient.CreateExistingDiseaseDetaile(existingDisease, Convert.ToInt64(req["ExistingDiseaseId"]));

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)),
                    StatusCode = Output > 0 ? 1 : 0,
                    StatusMessage = Output > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Takes a Disease filter as the whole body and returns a Disease list. An empty list gives
        /// StatusCode 0, while a null list gives "Please try again".
        /// </summary>
        [HttpPost]
        [ActionName("GetExistingDiseaseDetails")]
        public async Task<CommonDataOut> GetExistingDiseaseDetails()
        {
            CommonDataOut commonOut = null;

            try
            {
                Disease details;
                List<Disease> details1;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    details = JsonConvert.DeserializeObject<Disease>(input);
                }
                details1 = await ExaminationDbClient.GetExistingDiseaseDetails(details);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(details1)),
                    StatusCode = details1.Count > 0 ? 1 : 0,
                    StatusMessage = details1.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Takes the same request and gives the same response shape as GetExistingDiseaseDetails,
        /// but it calls GetExistingDisease_ExamiantionAll instead.
        /// </summary>
        [HttpPost]
        [ActionName("GetExistingDisease_ExamiantionAll")]
        public async Task<CommonDataOut> GetExistingDisease_ExamiantionAll()

        {
            CommonDataOut commonOut = null;

            try
            {
                Disease details;
                List<Disease> details1;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    details = JsonConvert.DeserializeObject<Disease>(input);
                }
                details1 = await ExaminationDbClient.GetExistingDisease_ExamiantionAll(details);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(details1)),
                    StatusCode = details1.Count > 0 ? 1 : 0,
                    StatusMessage = details1.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// Takes a Disease body like the two actions above and returns a Disease list. It is
        /// separate from GetHistory, which takes a numeric dictionary and returns Vital rows.
        /// </summary>
        [HttpPost]
        [ActionName("GetHistory_ExamiantionAll")]
        public async Task<CommonDataOut> GetHistory_ExamiantionAll()
        {
            CommonDataOut commonOut = null;

            try
            {
                Disease details;
                List<Disease> details1;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    details = JsonConvert.DeserializeObject<Disease>(input);
                }
                details1 = await ExaminationDbClient.GetHistory_ExamiantionAll(details);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(details1)),
                    StatusCode = details1.Count > 0 ? 1 : 0,
                    StatusMessage = details1.Count > 0 ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }

        /// <summary>
        /// The result is one Disease rather than a list, so not-found is signalled by null instead
        /// of an empty list.
        /// </summary>
        [HttpPost]
        [ActionName("GetExistingDisease")]
        public async Task<CommonDataOut> GetExistingDisease()
        {
            CommonDataOut commonOut = null;

            try
            {
                // details holds the parsed body, and chiefComplaints holds the returned Disease.
                Disease details, chiefComplaints;
                string input;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    input = await sr.ReadToEndAsync();
                    details = JsonConvert.DeserializeObject<Disease>(input);
                }
                chiefComplaints = await ExaminationDbClient.GetExistingDisease(details);

                commonOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(chiefComplaints)),
                    StatusCode = chiefComplaints != null ? 1 : 0,
                    StatusMessage = chiefComplaints != null ? Common.Status.Success.ToString() : "No record found!!!",
                };
                return commonOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            commonOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
            return commonOut;
        }
    }
}
