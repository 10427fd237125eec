/*
 * Turns JSON request bodies into calls on ExaminationDbClient and returns each result, serialized
 * and encrypted, inside a CommonDataOut. Each action reads the body once, binds it either to a
 * typed model or to a string-keyed dictionary of loose values, converts the fields it needs, and
 * awaits one data-client method. The actions share no state beyond ExaminationDbClient and can be
 * called in any order. They judge success in four ways: object results by not being null, long
 * results by being above zero, list results by having at least one element, and the DataSet result
 * by not being null.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Every action in this controller follows the same shape. It reads the raw JSON body,
        /// pulls out its fields, and calls ExaminationDbClient. It then wraps the serialized
        /// result, encrypted by Common.EncryptAPIData_unicode, in CommonDataOut, with StatusCode 1
        /// for success and 0 otherwise. Any exception is logged and answered with "Please try
        /// again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOther()
        {
            // Declared without a value because the try and the catch each assign it before the
            // single return, so every path leaves the method with a reply.
            CommonDataOut CommonDataOutObject;
            try
            {
                Other OtherDataObject = null;                
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per action, and every value below comes from the ParameterData string.
                using (var SR = new System.IO.StreamReader(this.Request.Body)) {
                    ParameterData = await SR.ReadToEndAsync(); 
                    // An empty body deserializes to a null dictionary. The key lookup below then
                    // throws and the request ends in the catch.
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }                
                // A missing "SourceId" key throws KeyNotFoundException, which the catch below
                // handles. Convert.ToInt64 accepts a JSON integer or a numeric string such as
                // "42". A fractional JSON number is rounded to even, so 2.5 becomes 2 and 3.5
                // becomes 4.
                long SourceId = Convert.ToInt64(DictionaryObj["SourceId"]);                

                // The awaited record may be null. That is not an error here: it flows into the
                // reply below as a not-found result rather than into the catch.
                Other? OtherData = await this.ExaminationDbClient.GetOther(SourceId);

                OtherDataObject = OtherData;

                // A found record serializes to its JSON object text before encryption. A null
                // record serializes to the four-character text "null", which is still encrypted
                // into Data, with StatusCode 0 and "No record found!!!".
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(OtherDataObject)),
                    StatusCode = OtherDataObject != null ? 1 : 0,
                    StatusMessage = OtherDataObject != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Data is left null on failure. That is how a failure reply differs from a
                // not-found reply, which still carries encrypted Data.
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            // The reply is returned as a normal result on both paths, so a failure reaches the
            // caller as StatusCode 0 in the body, not as an HTTP error status.
            return CommonDataOutObject;
        }

        /// <summary>
        /// Binds the whole body to an AccidentLog and hands it to the data client, which answers
        /// with a long. For example, a returned 17 is serialized as "17", encrypted into Data, and
        /// reported with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateAccidentLog()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                // The initial 0 is never reported. Either Result.Value overwrites it, or the catch
                // builds a reply that does not use it.
                long CheckResult = 0;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // Newtonsoft matches property names case-insensitively and ignores properties that
                // AccidentLog does not declare. An empty body deserializes to null, and that null
                // is passed to the data client as it is.
                AccidentLog AccidentLogObject = JsonConvert.DeserializeObject<AccidentLog>(ParameterData);
                // The bound object goes to the data client as it is, with no field checks here.
                // Any validation of its values has to happen in the data client or below it.
                long? Result = await this.ExaminationDbClient.CreateAccidentLog(AccidentLogObject);

                // Result.Value throws when the data client returns null. That lands in the catch,
                // so the caller gets "Please try again", not "No record found!!!". Only a positive
                // result counts as success; zero or a negative value gives status 0.
                CheckResult = Result.Value;
                // Data carries the encrypted number even when it is 0 or negative. A caller can
                // read that value back alongside StatusCode 0.
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Looks up one AccidentLog by a numeric id sent as {"SourceId": 42}, and reports not-found
        /// when the data client returns null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAccidentLog()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                AccidentLog AccidentLogDataObject = null;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // Dictionary keys are matched with the default case-sensitive comparison, so a
                // body with "sourceid" instead of "SourceId" throws KeyNotFoundException. Typed
                // bindings such as AccidentLog in CreateAccidentLog accept any letter case.
                long SourceId = Convert.ToInt64(DictionaryObj["SourceId"]);

                // The id is passed through without a range check. A zero or negative SourceId
                // reaches the data client, and whatever it returns decides the status.
                AccidentLog? AccidentLogData = await this.ExaminationDbClient.GetAccidentLog(SourceId);

                AccidentLogDataObject = AccidentLogData;

                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AccidentLogDataObject)),
                    StatusCode = AccidentLogDataObject != null ? 1 : 0,
                    StatusMessage = AccidentLogDataObject != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Sends a disease name from the body, for example {"DiseaseName": "flu"}, to the data
        /// client and returns the single Disease object it answers with.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDQuickDiseaseList()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                // Starts as null and is replaced by the data-client result, so the null checks
                // below reflect only what the data client returned.
                Disease DiseaseDataObject = null;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // ToString turns a JSON number into its text, so 5 becomes "5". A JSON null here
                // has nothing to call ToString on, so it throws into the catch.
                string DiseaseName = DictionaryObj["DiseaseName"].ToString();

                // The name is passed on as sent, with no trimming and no empty-string check, so
                // {"DiseaseName": ""} still reaches the data client.
                Disease DiseaseData = await this.ExaminationDbClient.GetOPDQuickDiseaseList(DiseaseName);

                DiseaseDataObject = DiseaseData;

                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DiseaseDataObject)),
                    StatusCode = DiseaseDataObject != null ? 1 : 0,
                    StatusMessage = DiseaseDataObject != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Expects an object body holding two arrays and an integer flag, parses both arrays into
        /// DiseasePrescription lists, and saves them in one data-client call that answers with a
        /// long.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateDiseasePrescriptionData()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;
                // Holds the rows read from the "DiseasePrescription" key. Its name matches the
                // type name, so the type's name is not usable as a type inside this method.
                List<DiseasePrescription> DiseasePrescription;
                List<DiseasePrescription> DiseasePrescriptionList;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    // The nested arrays come back as JSON token objects inside the dictionary.
                    // Each is turned back into text with ToString and parsed a second time into
                    // the typed list below.
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                    // The body is an object: the header rows sit under "DiseasePrescription" and
                    // the detail rows under "DiseasePrescriptionDetailList".
                    DiseasePrescriptionList = JsonConvert.DeserializeObject<List<DiseasePrescription>>(DictionaryObj["DiseasePrescriptionDetailList"].ToString());
                    // ToString on an array token yields its JSON text. A string value that itself
                    // contains an array, such as "[{...}]", parses the same way. An object or
                    // number in place of an array throws a serialization exception into the catch.
                    DiseasePrescription = JsonConvert.DeserializeObject<List<DiseasePrescription>>(DictionaryObj["DiseasePrescription"].ToString());
                }
                // IsSelectable comes from the same body as the lists. A missing key throws
                // KeyNotFoundException into the catch.
                int IsSelectable = Convert.ToInt32(DictionaryObj["IsSelectable"]);

                // The header list goes first, the detail list second and the flag third. Swapping
                // the first two would still compile, because both have the same type.
                long? Result = await this.ExaminationDbClient.CreateDiseasePrescriptionData(DiseasePrescription, DiseasePrescriptionList, IsSelectable);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Saves a list of prescription rows under one prescription id read from the same object
        /// body, for example {"DiseasePrescriptionList": [...], "DiseasePrescriptionId": 8}.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePrescriptionDetaile()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // Parsing the body happens outside the using block here. The text is already in
                // ParameterData by then, so closing the reader first changes nothing.
                Dictionary<string, dynamic> DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                // A missing "DiseasePrescriptionList" key throws before the id is read. A JSON
                // null under that key throws when ToString is called on it. Both end in the catch.
                List<DiseasePrescription> DiseasePrescriptionList = JsonConvert.DeserializeObject<List<DiseasePrescription>>(DictionaryObj["DiseasePrescriptionList"].ToString());
                // A missing "DiseasePrescriptionId" key throws KeyNotFoundException, and the
                // request ends in the catch before the data client is called.
                long DiseasePrescriptionId = Convert.ToInt64(DictionaryObj["DiseasePrescriptionId"]);

                // The id is sent alongside the rows rather than inside them. Any link between the
                // id and the rows is made by the data client.
                long? Result = await this.ExaminationDbClient.CreatePrescriptionDetaile(DiseasePrescriptionList, DiseasePrescriptionId);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Expects the body to be a bare JSON array, not an object, and saves the same elements
        /// both as prescription rows and as test rows in one data-client call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateDiseaseTestData()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;

                // An object body such as {"a": 1} cannot be read as a List, so the first
                // deserialization throws and the request ends in the catch.
                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // Both lists are parsed from the same text. Each element is read once as
                // DiseasePrescription and once as DiseaseTest, and each copy gets only the
                // properties its type declares.
                List<DiseasePrescription> DiseasePrescription = JsonConvert.DeserializeObject<List<DiseasePrescription>>(ParameterData);
                List<DiseaseTest> DiseaseTest = JsonConvert.DeserializeObject<List<DiseaseTest>>(ParameterData);

                // Both lists have the same element count and order, because they come from the
                // same array text. Element 0 of one matches element 0 of the other.
                long? Result = await this.ExaminationDbClient.CreateDiseaseTestData(DiseasePrescription, DiseaseTest);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Saves a list of test rows under one test id read from the same object body, for example
        /// {"DiseaseTestList": [...], "DiseaseTestId": 3}.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateDiseaseTestDetaile()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                Dictionary<string, dynamic> DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                // As with the prescription lists, the array token is turned back into text and
                // parsed again. An empty array gives an empty list, and that empty list still
                // reaches the data client.
                List<DiseaseTest> DiseaseTest = JsonConvert.DeserializeObject<List<DiseaseTest>>(DictionaryObj["DiseaseTestList"].ToString());
                // A missing "DiseaseTestId" key throws KeyNotFoundException, and the request ends
                // in the catch before the data client is called.
                long DiseaseTestId = Convert.ToInt64(DictionaryObj["DiseaseTestId"]);

                // The data client's long decides the status. For example, 0 comes back as
                // StatusCode 0 and "No record found!!!", even when the request itself was valid.
                long? Result = await this.ExaminationDbClient.CreateDiseaseTestDetaile(DiseaseTest, DiseaseTestId);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Reads three ids from the body and returns the matching prescriptions as a list,
        /// encrypted as a JSON array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseasePrescriptionList()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                List<Prescription> PrescriptionList;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // A JSON true converts to 1 and false to 0. A text value that is not a number,
                // such as "abc", throws FormatException into the catch.
                int DiseaseId = Convert.ToInt32(DictionaryObj["DiseaseId"]);
                int LocationId = Convert.ToInt32(DictionaryObj["LocationId"]);
                // EmployeeId is read as long, while DiseaseId and LocationId are int. Values above
                // 2147483647 are accepted only for EmployeeId.
                long EmployeeId = Convert.ToInt64(DictionaryObj["EmployeeId"]);

                // A null list from the data client is not treated as not-found. Reading Count on
                // it below throws NullReferenceException, so the caller gets "Please try again".
                List<Prescription>? Result = await this.ExaminationDbClient.GetDiseasePrescriptionList(DiseaseId, LocationId, EmployeeId);

                PrescriptionList = Result;
                // An empty list serializes to "[]", which is encrypted into Data with StatusCode
                // 0. A list of three prescriptions gives a three-element array with StatusCode 1.
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PrescriptionList)),
                    StatusCode = PrescriptionList.Count > 0 ? 1 : 0,
                    StatusMessage = PrescriptionList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Returns the prescriptions for one patient, chosen by a source-type code and a patient id
        /// read from the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeePrescriptionList()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                List<Prescription> PrescriptionList;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // PatientSourceTypeId must fit in a short, from -32768 to 32767. A larger value
                // throws OverflowException and ends in the catch.
                short PatientSourceTypeId = Convert.ToInt16(DictionaryObj["PatientSourceTypeId"]);
                // PatientId is read as long, so values above the int range, such as 5000000000,
                // are accepted here.
                long PatientId = Convert.ToInt64(DictionaryObj["PatientId"]);

                // The source-type code goes first and the patient id second. Its list result is
                // judged by Count, as in the other list actions.
                List<Prescription>? Result = await this.ExaminationDbClient.GetEmployeePrescriptionList(PatientSourceTypeId, PatientId);

                PrescriptionList = Result;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PrescriptionList)),
                    StatusCode = PrescriptionList.Count > 0 ? 1 : 0,
                    StatusMessage = PrescriptionList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Reads the same three ids as GetDiseasePrescriptionList but asks the data client for
        /// TestRequest rows instead.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseaseTestList()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                List<TestRequest> TestRequestList;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // DiseaseId and LocationId go through Convert.ToInt32, so values outside the int
                // range throw OverflowException into the catch. EmployeeId is read as long.
                int DiseaseId = Convert.ToInt32(DictionaryObj["DiseaseId"]);
                int LocationId = Convert.ToInt32(DictionaryObj["LocationId"]);
                long EmployeeId = Convert.ToInt64(DictionaryObj["EmployeeId"]);

                // A null list from the data client ends in the catch through the Count read below.
                List<TestRequest>? Result = await this.ExaminationDbClient.GetDiseaseTestList(DiseaseId, LocationId, EmployeeId);

                TestRequestList = Result;
                // Status follows the element count. For example, two rows give StatusCode 1 and an
                // encrypted two-element array, and zero rows give StatusCode 0 with "[]".
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TestRequestList)),
                    StatusCode = TestRequestList.Count > 0 ? 1 : 0,
                    StatusMessage = TestRequestList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Deletes by a numeric id, using the same body shape as GetOther, {"SourceId": 42}, and
        /// reports the data client's long as the result.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> RemoveOpdQuick()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // The id is read from the request body even on this DELETE action, so the caller
                // has to send a body. Only a positive result from RemoveOpdQuick reports
                // "Success".
                long SourceId = Convert.ToInt64(DictionaryObj["SourceId"]);

                // A null result from the data client makes Result.Value throw below, so the caller
                // sees "Please try again", not "No record found!!!".
                long? Result = await this.ExaminationDbClient.RemoveOpdQuick(SourceId);

                // A result of 0 is reported as "No record found!!!", so when the data client
                // returns 0 for no matching row, the caller cannot tell that apart from a deletion
                // that did nothing.
                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Binds the whole body to a PopupAlert, stores it through the data client, and reports the
        /// long it returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePrompt()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // Property names bind in any letter case, and extra properties are skipped. An
                // empty body leaves PopupAlert null, and that null is passed on.
                PopupAlert PopupAlert = JsonConvert.DeserializeObject<PopupAlert>(ParameterData);
                // The data client's answer must be non-null for the Value read below. A positive
                // number then means success.
                long? Result = await this.ExaminationDbClient.CreatePrompt(PopupAlert);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }

        /// <summary>
        /// Fetches a PopupAlert from the data client and returns it encrypted, reporting not-found
        /// when the data client answers null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPromptAlert()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                // Declared as nullable because the data client may return null, and that null is
                // carried through to the status checks.
                PopupAlert? PopupAlertData = null;
                // The data client receives this newly constructed PopupAlert as its argument.
                PopupAlert PopupAlertDataObject = new PopupAlert();
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    // Malformed JSON throws here and ends in the catch before the lookup runs.
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }

                // The result replaces PopupAlertDataObject on the next line, so the status checks
                // below test only what came back from the data client.
                PopupAlertData = await this.ExaminationDbClient.GetPromptAlert(PopupAlertDataObject);

                PopupAlertDataObject = PopupAlertData;

                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PopupAlertDataObject)),
                    StatusCode = PopupAlertDataObject != null ? 1 : 0,
                    StatusMessage = PopupAlertDataObject != null ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Binds the body to a FullView filter object and returns the list of FullView rows that
        /// the data client finds for it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFullViewDetails()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                List<FullView> FullViewData;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // The whole body binds to FullView, and properties that FullView does not declare
                // are ignored.
                FullView FullView = JsonConvert.DeserializeObject<FullView>(ParameterData);
                // The filter object is passed as bound, including a null when the body is empty.
                List<FullView>? Result = await this.ExaminationDbClient.GetFullViewDetails(FullView);

                FullViewData = Result;
                // As in the other list actions, an empty list gives status 0, and a null list ends
                // in the catch.
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FullViewData)),
                    StatusCode = FullViewData.Count > 0 ? 1 : 0,
                    StatusMessage = FullViewData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Binds the body to a FullView filter, as GetFullViewDetails does, but returns a DataSet
        /// of tables instead of a typed list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindViewDetils()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                DataSet? DataSetObject;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                FullView FullView = JsonConvert.DeserializeObject<FullView>(ParameterData);
                // Result and DataSetObject point to the same DataSet. The copy only renames it for
                // the reply below.
                DataSet? Result = await this.ExaminationDbClient.BindViewDetils(FullView);

                DataSetObject = Result;
                // Newtonsoft writes a DataSet as one JSON object whose properties are table names,
                // each holding an array of row objects. Status depends only on the DataSet being
                // non-null, so a DataSet with no tables or no rows still reports "Success".
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DataSetObject)),
                    StatusCode = DataSetObject != null ? 1 : 0,
                    StatusMessage = DataSetObject != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Binds the body to a Setup and asks the data client to add employees for it, reporting
        /// the long it returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePeriodicFreezeEmployeeAdd()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;

                using (var SR = new System.IO.StreamReader(this.Request.Body)) { ParameterData = await SR.ReadToEndAsync(); }
                // The whole body binds to Setup. A null result from the data client makes
                // Result.Value throw below, and the request ends in the catch.
                Setup SetupObject = JsonConvert.DeserializeObject<Setup>(ParameterData);
                long? Result = await this.ExaminationDbClient.CreatePeriodicFreezeEmployeeAdd(SetupObject);

                // A positive long gives StatusCode 1. For example, 12 is encrypted as "12". Zero
                // or a negative value gives StatusCode 0.
                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
        /// <summary>
        /// Reads three integer ids from the body and passes them to the data client, which answers
        /// with a long that decides the status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePeriodicFreezeHazardEmployeeAdd()
        {
            CommonDataOut CommonDataOutObject;
            try
            {
                long CheckResult = 0;
                var ParameterData = string.Empty;
                Dictionary<string, dynamic> DictionaryObj;

                using (var SR = new System.IO.StreamReader(this.Request.Body))
                {
                    ParameterData = await SR.ReadToEndAsync();
                    DictionaryObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ParameterData);
                }
                // Convert.ToInt32 throws OverflowException for values outside the int range, for
                // example 3000000000. The catch turns that into "Please try again".
                int SetupId = Convert.ToInt32(DictionaryObj["SetupId"]);
                // OrgId and LocationId follow the same int rules as SetupId. A numeric string such
                // as "7" is accepted as well as a JSON number.
                int OrgId = Convert.ToInt32(DictionaryObj["OrgId"]);
                // Each of the three lookups throws KeyNotFoundException when its key is absent, so
                // any missing key ends the request before the data client is called.
                int LocationId = Convert.ToInt32(DictionaryObj["LocationId"]);

                // The ids are passed in the order SetupId, OrgId, LocationId. Because all three
                // are int, a swapped order would still compile.
                long? Result = await this.ExaminationDbClient.CreatePeriodicFreezeHazardEmployeeAdd(SetupId, OrgId, LocationId);

                CheckResult = Result.Value;
                CommonDataOutObject = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CheckResult)),
                    StatusCode = CheckResult > 0 ? 1 : 0,
                    StatusMessage = CheckResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObject = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonDataOutObject;
        }
    }
}
