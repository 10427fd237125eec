/*
 * Exposes POST actions that pass request data to ExaminationDbClient for general templates, their
 * parameters with range and list-type entries, parameter masters and alerts, comparisons, and
 * employee-wise values. Every action follows the same path: it reads the raw request body into a
 * string and deserializes it with Newtonsoft.Json, either into a typed model or into a
 * string-keyed dictionary. It then awaits the data call, serializes the result to JSON and passes
 * that text through Common.EncryptAPIData_unicode to fill Data. StatusCode is 1 only when the
 * result is positive or has rows, and any exception is logged with Serilog and becomes StatusCode
 * 0 with "Please try again". The actions share no state and need no call order among themselves.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Sends a JSON body that maps onto GeneralTemplateMaster to the create call. The returned
        /// long is both the payload and the success test. For example, 57 gives StatusCode 1 and
        /// "Success". A result of 0 or below gives StatusCode 0 with the "No record found!!!"
        /// message, yet the number is still serialized and encrypted into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateMaster()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                GeneralTemplateMaster inputData;
                long result = 0;

                // The body stream is read once into a string here. Disposing the reader at the end
                // of the block also disposes the request stream, so any further parsing must work
                // from the string and not from Request.Body.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // A body holding the JSON literal null deserializes to a null model, which is
                    // passed on as is. Malformed JSON makes Newtonsoft throw, and the request
                    // lands in the catch block.
                    inputData = JsonConvert.DeserializeObject<GeneralTemplateMaster>(data);
                }
                result = await ExaminationDbClient.CreateGeneralTemplateMaster(inputData);

                // Data is filled on this path even when StatusCode is 0, so only the catch path
                // leaves Data unset.
                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, but the caller only ever sees the generic
                // message. A failed request therefore has to be diagnosed from the log rather than
                // from the response.
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Looks up general template masters. The body is one JSON object that carries both the
        /// GeneralTemplateMaster fields and an IsWildCardSearch flag. For example,
        /// {"IsWildCardSearch": true, ...template fields...} fills inputData from the template
        /// fields and takes the flag from the dictionary. StatusCode reflects whether the returned
        /// collection has any items.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGeneralTemplateMasterSetup()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                GeneralTemplateMaster inputData;
                Dictionary<string, dynamic> parameters;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // The same string is parsed twice, once into a dictionary and once into the
                    // typed model, because the stream cannot be read again after the using block.
                    // Properties that the JSON does not contain keep their defaults.
                    inputData = JsonConvert.DeserializeObject<GeneralTemplateMaster>(data);
                }
                // The dictionary uses the default case-sensitive comparer, so the key must be
                // spelled exactly IsWildCardSearch. If it is absent, the indexer throws
                // KeyNotFoundException and the request ends in the catch block. A value that
                // cannot be converted to bool also ends there.
                bool isWildCardSearch = Convert.ToBoolean(parameters["IsWildCardSearch"]);
                var result = await ExaminationDbClient.GetGeneralTemplateMasterSetup(inputData, isWildCardSearch);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Creates one general template parameter from a body that maps onto
        /// GeneralTemplateParameter. It uses the same positive-long success test as the master
        /// create action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateParameter()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                long result = 0;

                GeneralTemplateParameter inputData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    inputData = JsonConvert.DeserializeObject<GeneralTemplateParameter>(data);
                }
                // The deserialized parameter is passed straight through, and no field is checked
                // in this action before the call.
                result = await ExaminationDbClient.CreateGeneralTemplateParameter(inputData);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Saves a batch of range rows for one template parameter. The body is expected as
        /// {"GeneralTemplateParameterId": 12, "GeneralTemplateParameterRangeList": [ {...}, {...}
        /// ]}. The list becomes two GeneralTemplateParameterRange objects, and 12 is the parameter
        /// id passed with them.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateParameterRangeAdd()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                List<GeneralTemplateParameter.GeneralTemplateParameterRange> inputData;
                long result = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // The outer object is parsed loosely first, so that the list and the id can be
                    // taken from separate keys.
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // The list value is a Newtonsoft token. ToString renders it back to JSON text,
                    // which is then parsed again into the typed list. A missing key throws here,
                    // before the id is read.
                    inputData = JsonConvert.DeserializeObject<List<GeneralTemplateParameter.GeneralTemplateParameterRange>>(parameters["GeneralTemplateParameterRangeList"].ToString());

                    // Convert.ToInt32 works on the token through IConvertible. A non-numeric value
                    // or one outside the int range throws, and the request ends in the catch
                    // block.
                    int generalTemplateParameterId = Convert.ToInt32(parameters["GeneralTemplateParameterId"]);
                    // The data call is awaited inside the using block, so the reader stays open
                    // until the save completes. Its long result drives StatusCode as in the other
                    // create actions.
                    result = await ExaminationDbClient.CreateGeneralTemplateParameterRangeAdd(inputData, generalTemplateParameterId);
                }

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Looks up general template parameters, taking only the wildcard flag from the request.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGeneralTemplateParameterSetup()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                // The filter passed to the data call is a new default GeneralTemplateParameter.
                // The body is parsed only as a dictionary, so no other field sent by the client
                // reaches the call.
                GeneralTemplateParameter GeneralTemplateParameterData = new GeneralTemplateParameter();
                Dictionary<string, dynamic> parameters;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                }
                // The same rule as in the master lookup applies: IsWildCardSearch must be present
                // with exactly that spelling, or the indexer throws and the response is the
                // generic failure.
                bool isWildCardSearch = Convert.ToBoolean(parameters["IsWildCardSearch"]);
                var result = await ExaminationDbClient.GetGeneralTemplateParameterSetup(GeneralTemplateParameterData, isWildCardSearch);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes three ids from the body to the range list lookup: template, parameter and
        /// organization. All three are required keys.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGeneralTemplateParameterRangeListGet()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int GeneralTemplateId;
                int GeneraltemplateParameterId;
                int OrgId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // The body is parsed only into a dictionary, because the three ids are plain
                    // values rather than a model.
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    GeneralTemplateId = Convert.ToInt32(parameters["GeneralTemplateId"]);
                    // This key is read as GeneraltemplateParameterId with a lower-case t, unlike
                    // the GeneralTemplateParameterId key used by the add actions. Because the
                    // lookup is case-sensitive, a client that sends the add-style spelling here
                    // gets KeyNotFoundException and the generic failure.
                    GeneraltemplateParameterId = Convert.ToInt32(parameters["GeneraltemplateParameterId"]);
                    OrgId = Convert.ToInt32(parameters["OrgId"]);
                }

                // The ids are passed in template, parameter, organization order. An empty returned
                // list gives StatusCode 0 with "No record found!!!", while the empty list is still
                // serialized into Data.
                var result = await ExaminationDbClient.GetGeneralTemplateParameterRangeListGet(GeneralTemplateId, GeneraltemplateParameterId, OrgId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Saves a batch of list-type entries for one template parameter, mirroring the range add
        /// action. A body such as {"GeneralTemplateParameterId": 12,
        /// "GeneralTemplateParameterListTypeList": [ ... ]} supplies the entries and the parameter
        /// id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateParameterListTypeListAdd()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                long result = 0;
                List<GeneralTemplateParameter.GeneralTemplateParameterList> inputData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // The entries come from the GeneralTemplateParameterListTypeList key, rendered
                    // back to JSON text and parsed into GeneralTemplateParameterList objects. The
                    // list is parsed before the id, so a bad list fails the request even when the
                    // id is valid.
                    inputData = JsonConvert.DeserializeObject<List<GeneralTemplateParameter.GeneralTemplateParameterList>>(parameters["GeneralTemplateParameterListTypeList"].ToString());
                    // This id key uses the upper-case T spelling, matching the range add action
                    // rather than the two list get actions.
                    int generalTemplateParameterId = Convert.ToInt32(parameters["GeneralTemplateParameterId"]);
                    result = await ExaminationDbClient.CreateGeneralTemplateParameterListTypeListAdd(inputData, generalTemplateParameterId);
                }

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes template, parameter and organization ids to the list-type lookup. It reads them
        /// with the same three keys as the range list lookup, including the lower-case t spelling.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGeneralTemplateParameterListTypeListGet()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int GeneralTemplateId;
                int GeneraltemplateParameterId;
                int OrgId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    GeneralTemplateId = Convert.ToInt32(parameters["GeneralTemplateId"]);
                    // If the client sends GeneralTemplateParameterId here instead, this lookup
                    // throws and the response is the generic failure.
                    GeneraltemplateParameterId = Convert.ToInt32(parameters["GeneraltemplateParameterId"]);
                    OrgId = Convert.ToInt32(parameters["OrgId"]);
                }
                var result = await ExaminationDbClient.GetGeneralTemplateParameterListTypeListGet(GeneralTemplateId, GeneraltemplateParameterId, OrgId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes the StoreLocationId from the body to PeriodicSetupGet and reports success when
        /// any rows come back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PeriodicSetupGet()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int StoreLocationId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // Only StoreLocationId is read, and other keys in the body are ignored. A
                    // missing key or an unconvertible value ends in the catch block.
                    StoreLocationId = Convert.ToInt32(parameters["StoreLocationId"]);
                }
                var result = await ExaminationDbClient.PeriodicSetupGet(StoreLocationId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes the OrgId from the body to ParameterMasterGet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ParameterMasterGet()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int OrgId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // The organization id is the only input. No range check is made here, so a
                    // zero or negative OrgId is passed through as sent.
                    OrgId = Convert.ToInt32(parameters["OrgId"]);
                }
                var result = await ExaminationDbClient.ParameterMasterGet(OrgId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Passes OrgId to ParameterAlertGet, parsing and reporting exactly as ParameterMasterGet
        /// does. StatusCode is 1 only when at least one item comes back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ParameterAlertGet()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int OrgId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    OrgId = Convert.ToInt32(parameters["OrgId"]);
                }
                var result = await ExaminationDbClient.ParameterAlertGet(OrgId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Passes the UserId from the body to GetCompareParameterResult.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCompareParameterResult()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int UserId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    // UserId is the only value taken from the body, and it is the sole argument of
                    // the data call.
                    UserId = Convert.ToInt32(parameters["UserId"]);
                }

                var result = await ExaminationDbClient.GetCompareParameterResult(UserId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Reads a parameter id, two setup ids, two setup strings and an organization id from the
        /// body. For example, {"ParameterId": 4, "SetupId1": 10, "SetupId2": 11, "Setup1": "x",
        /// "Setup2": "y", "OrgId": 1} reaches the data call as (4, 10, 11, "x", "y", 1).
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCompareParameterResultDepartmentWise()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                int ParameterId;
                int SetupId1;
                int SetupId2;
                string Setup1;
                string Setup2;
                int OrgId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    ParameterId = Convert.ToInt32(parameters["ParameterId"]);
                    SetupId1 = Convert.ToInt32(parameters["SetupId1"]);
                    SetupId2 = Convert.ToInt32(parameters["SetupId2"]);
                    // The setup values are taken with Convert.ToString, so a number sent for
                    // Setup1 or Setup2 arrives in its text form instead of failing the request.
                    Setup1 = Convert.ToString(parameters["Setup1"]);
                    Setup2 = Convert.ToString(parameters["Setup2"]);
                    OrgId = Convert.ToInt32(parameters["OrgId"]);
                }
                // The arguments are positional. The pairing of SetupId1 with Setup1 and SetupId2
                // with Setup2 depends on keeping this order in step with the data call's parameter
                // list.
                var result = await ExaminationDbClient.GetCompareParameterResultDepartmentWise(
                    ParameterId,
                    SetupId1,
                    SetupId2,
                    Setup1,
                    Setup2,
                    OrgId);

                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Deserializes the body into the Examination model and passes it to
        /// GetEmployeewiseTestValue. The result is a DataSet rather than a list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewiseTestValue()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                Examination inputData;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    inputData = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await ExaminationDbClient.GetEmployeewiseTestValue(inputData);

                // Success is judged from the first table only, so rows in later tables do not make
                // StatusCode 1. A DataSet with no tables makes Tables[0] throw, which ends in the
                // catch block. Newtonsoft serializes the whole DataSet as an object keyed by table
                // name, with every table included.
                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }

        /// <summary>
        /// Uses the same Examination body and DataSet handling as GetEmployeewiseTestValue, but
        /// calls GetEmployeewiseAllTestValue.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewiseAllTestValue()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                Examination inputData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    inputData = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await ExaminationDbClient.GetEmployeewiseAllTestValue(inputData);

                // An empty first table yields StatusCode 0 even when other tables in the DataSet
                // hold rows. All of those tables are still in Data.
                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes an Examination body to GetEmployeewiseGeneralTemplateValue and reports success by
        /// the first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewiseGeneralTemplateValue()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                Examination inputData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    inputData = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await ExaminationDbClient.GetEmployeewiseGeneralTemplateValue(inputData);

                // No field of the Examination model is checked before the call, so an empty JSON
                // object {} sends a model with every property at its default.
                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }


        /// <summary>
        /// Passes an Examination body to GetEmployeewiseVitalValue. The DataSet result and the
        /// status rules match the other employee-wise actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewiseVitalValue()
        {
            CommonDataOut dataOutput = new CommonDataOut();
            try
            {
                Examination inputData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    inputData = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await ExaminationDbClient.GetEmployeewiseVitalValue(inputData);

                // When the first table is empty, Data still carries the serialized DataSet, so a
                // client should read StatusCode before using the payload.
                dataOutput = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                dataOutput = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutput;
        }
    }
}
