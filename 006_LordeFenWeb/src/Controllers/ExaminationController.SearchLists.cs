/*
 * Exposes POST endpoints that look up examination and employee records and create or fetch
 * personal details, all through ExaminationDbClient. Each action reads the raw request body as
 * text and deserializes the JSON with Newtonsoft into a parameter object: an Examination, an
 * EmployeeStatus, a Personal or a string dictionary. It passes that object to one
 * ExaminationDbClient call, serializes the result back to JSON and runs it through
 * EncryptAPIData_unicode. The encrypted text is wrapped in a CommonDataOut with a StatusCode and
 * StatusMessage. Any exception along the way is logged through Serilog and becomes StatusCode 0
 * with "Please try again" and no Data.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;
using static LordeFen.Core.Common.Common;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.Examination;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        #region PreEmployeement

        /// <summary>
        /// Returns the pre-employment examinations that match the Examination filter posted as
        /// JSON. StatusCode is 1 only when at least one row comes back. An empty list is still
        /// serialized as "[]" and encrypted into Data, with StatusCode 0.
        /// </summary>
        [HttpPost()]
        [ActionName("getPreEmployeementExaminationSearchList")]
        public async Task<CommonDataOut> GetPreEmployeementExaminationSearchList()
        {
            // Left unassigned on purpose: the try block and the catch block each assign it, so the
            // compiler can prove it is set before the return.
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                // The reader consumes the whole request body in one read, and disposing it also
                // disposes the body stream, so the body cannot be read a second time in this
                // request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // A body of literal JSON null leaves objParam null, and that null is what
                    // reaches the database client.
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetPreEmployeementExaminationSearchList(objParam);

                // If the database client returned null instead of a list, the Count check here
                // would throw a NullReferenceException, and the catch block would turn it into the
                // "Please try again" reply.
                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                // The exception's own message is passed as the Serilog message template, and the
                // exception object goes with it, so the stack trace is logged as well.
                Log.Error(ex, ex.Message);
                // No Data is set on failure. A caller sees StatusCode 0 both for an error and for
                // an empty result, and only StatusMessage tells them apart.
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Fetches a single pre-employment examination that matches the posted filter, rather than
        /// a list.
        /// </summary>
        [HttpPost()]
        [ActionName("getPreEmployeementExaminationlistUsingCode")]
        public async Task<CommonDataOut> GetPreEmployeementExaminationlistUsingCode()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            Examination ExaminationObject = new Examination();

            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationObject = await ExaminationDbClient.GetPreEmployeementExaminationlistUsingCode(objParam);

                // StatusCode is 1 only when a record came back. A null result is serialized as
                // "null" before encryption and gives StatusCode 0.
                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationObject)),
                    StatusCode = ExaminationObject != null ? 1 : 0,
                    StatusMessage = ExaminationObject != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Same flow as the pre-employment search, but the filter goes to the CSR examination
        /// search.
        /// </summary>
        [HttpPost()]
        [ActionName("getCSRExaminationSearchList")]
        public async Task<CommonDataOut> GetCSRExaminationSearchList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetCSRExaminationSearchList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Chooses which examination search to run from MainTypeId, and sometimes from Id and
        /// ParticipantSourceTypeId. For example, Id 0 with MainTypeId 1 runs the periodic search,
        /// and MainTypeId 6 runs the executive search whatever Id is.
        /// </summary>
        [HttpPost()]
        [ActionName("getEmpData")]
        public async Task<CommonDataOut> GetEmployeeData()
        {
            CommonDataOut _objCommonDataOut;
            Examination objParam = new Examination();
            // This empty list is the reply whenever no branch below matches. Examples are Id 5
            // with MainTypeId 1, or MainTypeId 7 with ParticipantSourceTypeId 1009.
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }

                // The Id == 0 condition applies only to MainTypeId 1, 2 and 4. Later branches
                // ignore Id, so a nonzero Id with type 2 falls through to the remaining checks
                // and, matching none, returns the empty list.
                if(objParam.Id == 0 && objParam.MainTypeId==1)
                {
                    ExaminationListObject = await ExaminationDbClient.GetPeriodicExaminationList(objParam);
                }
                else if (objParam.Id == 0 && (objParam.MainTypeId == 2|| objParam.MainTypeId == 4))
                {
                    // Types 2 and 4 share the pre-employment search. The MainTypeId is passed
                    // along inside objParam, so the database client receives it.
                    ExaminationListObject = await ExaminationDbClient.GetPreEmployeementExaminationSearchList(objParam);
                }
                else if (objParam.MainTypeId == 3 || objParam.MainTypeId == 5)
                {
                    // Types 3 and 5 share one search. This branch runs for any Id value.
                    ExaminationListObject = await ExaminationDbClient.GetPrePalcementPostSiknessExaminationSearchList(objParam);
                }
                else if (objParam.MainTypeId == 6)
                {
                    ExaminationListObject = await ExaminationDbClient.GetExecutiveExaminationSearchList(objParam);
                }
                else if (objParam.ParticipantSourceTypeId != 1009 && objParam.MainTypeId == 7)
                {
                    ExaminationListObject = await ExaminationDbClient.GetCSRExaminationSearchList(objParam);
                }

                // Unlike the other list endpoints, StatusCode is 1 on every successful path, even
                // when the list is empty or no branch ran. Only StatusMessage reports "No record
                // found!!!".
                _objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = 1,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return _objCommonDataOut;
        }

        /// <summary>
        /// Returns CSR examination history rows for the posted Examination filter. StatusCode is 1
        /// only when rows exist.
        /// </summary>
        [HttpPost()]
        [ActionName("getExaminationCSRSearchHistoryList")]
        public async Task<CommonDataOut> GetExaminationCSRSearchHistoryList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetExaminationCSRSearchHistoryList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Returns executive examination rows for the posted filter. This is the same query that
        /// getEmpData runs for MainTypeId 6.
        /// </summary>
        [HttpPost()]
        [ActionName("getExecutiveExaminationSearchList")]
        public async Task<CommonDataOut> GetExecutiveExaminationSearchList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetExecutiveExaminationSearchList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Returns rows from the search that getEmpData uses for MainTypeId 3 and 5. The filter is
        /// passed through unchanged.
        /// </summary>
        [HttpPost()]
        [ActionName("getPrePalcementPostSiknessExaminationSearchList")]
        public async Task<CommonDataOut> GetPrePalcementPostSiknessExaminationSearchList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetPrePalcementPostSiknessExaminationSearchList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Returns OPD search rows for the posted Examination filter, using the usual count-based
        /// status.
        /// </summary>
        [HttpPost()]
        [ActionName("getOPDSearchList")]
        public async Task<CommonDataOut> GetOPDSearchList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetOPDSearchList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Returns OPD history rows. The response shape matches the other list endpoints.
        /// </summary>
        [HttpPost()]
        [ActionName("getOPDSearchHistoryList")]
        public async Task<CommonDataOut> GetOPDSearchHistoryList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetOPDSearchHistoryList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Looks up one examination from the posted filter. A null result is serialized as "null"
        /// and encrypted, and gives StatusCode 0.
        /// </summary>
        [HttpPost()]
        [ActionName("getExaminationlistUsingCode")]
        public async Task<CommonDataOut> GetExaminationlistUsingCode()
        {
            CommonDataOut objCommonDataOut;
            Examination objResult = new Examination();
            Examination objParam = new Examination();

            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                objResult = await ExaminationDbClient.GetExaminationlistUsingCode(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                    StatusCode = objResult != null ? 1 : 0,
                    StatusMessage = objResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }
        /// <summary>
        /// Returns rows from the unfit-listing search for the posted filter. StatusCode is 1 only
        /// when the list is non-empty.
        /// </summary>
        [HttpPost()]
        [ActionName("getUnfitlistingExaminationSearchList")]
        public async Task<CommonDataOut> GetUnfitlistingExaminationSearchList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetUnfitlistingExaminationSearchList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Expects a flat JSON object whose values convert to strings, keyed exactly
        /// "ExaminationId" and "MainTyepId". For example, {"ExaminationId":"42","MainTyepId":"3"}
        /// calls GetExaminationDetaile(42, 3).
        /// </summary>
        [HttpPost()]
        [ActionName("getExaminationDetaile")]
        public async Task<CommonDataOut> GetExaminationDetaile()
        {
            CommonDataOut objCommonDataOut;
            // Starts as null, so StatusCode stays 0 unless the database client returns an object.
            Examination objResult = null;
            try
            {
                Dictionary<string, string> objParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // A nested object or array as a value makes this deserialization throw, and
                    // the catch block turns that into the generic failure reply.
                    objParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // A missing key throws KeyNotFoundException, and a non-numeric value throws
                // FormatException. Both end in the catch block. A key present with a null value
                // converts to 0.
                objResult = await ExaminationDbClient.GetExaminationDetaile(Convert.ToInt64(objParam["ExaminationId"]), Convert.ToInt32(objParam["MainTyepId"]));

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                    StatusCode = objResult != null ? 1 : 0,
                    StatusMessage = objResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Returns pending-employee rows for the posted Examination filter, using the count-based
        /// StatusCode.
        /// </summary>
        [HttpPost()]
        [ActionName("getPendingEmployeeList")]
        public async Task<CommonDataOut> GetPendingEmployeeList()
        {
            CommonDataOut objCommonDataOut;
            Examination objParam = new Examination();
            List<Examination> ExaminationListObject = new List<Examination>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Examination>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetPendingEmployeeList(objParam);

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode = ExaminationListObject.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Takes an EmployeeStatus filter rather than an Examination and returns EmployeeStatus
        /// rows. Despite the variable names, no Examination objects are involved.
        /// </summary>
        [HttpPost()]
        [ActionName("getEmployeeStatusList")]
        public async Task<CommonDataOut> GetEmployeeStatusList()
        {
            CommonDataOut objCommonDataOut;
            List<EmployeeStatus> ExaminationListObject = new List<EmployeeStatus>();
            EmployeeStatus objParam = new EmployeeStatus();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<EmployeeStatus>(body);
                }
                ExaminationListObject = await ExaminationDbClient.GetEmployeeStatusList(objParam);

                // As in getEmpData, StatusCode is 1 for every successful call, even with an empty
                // list. Only the message changes.
                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationListObject)),
                    StatusCode =  1,
                    StatusMessage = ExaminationListObject.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        #endregion
        #region Personal
        /// <summary>
        /// Stores the posted Personal record and returns the long value from CreatePersonal as
        /// encrypted JSON. A result of 57 becomes the encrypted text "57" with StatusCode 1.
        /// </summary>
        [HttpPost()]
        [ActionName("createPersonal")]
        public async Task<CommonDataOut> CreatePersonal()
        {
            CommonDataOut objCommonDataOut;
            try
            {
                Personal objParaem;
                // Holds the value that CreatePersonal returns. Zero or any negative value is
                // reported as StatusCode 0 with "No record found!!!".
                long ProcedureCount = 0;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParaem = JsonConvert.DeserializeObject<Personal>(body);
                }
                // If the body deserializes to null, that null is passed straight to
                // CreatePersonal.
                var Id = await ExaminationDbClient.CreatePersonal(objParaem);
                ProcedureCount = Id;

                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ProcedureCount)),
                    StatusCode = ProcedureCount > 0 ? 1 : 0,
                    StatusMessage = ProcedureCount > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }

        /// <summary>
        /// Unlike the other actions here, it carries no ActionName attribute. It reads a string
        /// dictionary with the keys "ExaminationId" and "ParticipantSourceId".
        /// </summary>
        [HttpPost()]
        public async Task<CommonDataOut> GetPersonal()
        {
            CommonDataOut objCommonDataOut;
            try
            {
                Dictionary<string, string> objParam;
                Personal objResult = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Despite its name, Id holds the Personal object returned by GetPersonal, and it
                // is copied into objResult for the null check. Missing keys or non-numeric values
                // throw and end in the catch block.
                var Id = await ExaminationDbClient.GetPersonal(Convert.ToInt64(objParam["ExaminationId"]), Convert.ToInt32(objParam["ParticipantSourceId"]));
                objResult = Id;

                // A null Personal is serialized as "null", still encrypted into Data, and reported
                // as StatusCode 0.
                objCommonDataOut = new CommonDataOut()
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
                    StatusCode = objResult != null ? 1 : 0,
                    StatusMessage = objResult != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objCommonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return objCommonDataOut;
        }
        #endregion
    }
}
