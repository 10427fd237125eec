/*
 * Serves HTTP actions on ExaminationController for periodic-examination setup work: employee
 * lookups, temporary comparison and setup lists, Excel-template export, XML-based employee import,
 * and dashboard, round and drop-down data. Most actions read the raw request body as JSON, either
 * into a typed model (Examination, Setup, CriteriaGroup, PeriodicDashboard) or into a
 * Dictionary<string, object> whose keys are read one by one, then make a single awaited call on
 * ExaminationDbClient. The result is serialized with Newtonsoft.Json, passed through
 * Common.EncryptAPIData_unicode into Data, and summarised as StatusCode 1 with "Success" or 0 with
 * "No record found!!!". Any exception inside an action, whether from parsing, a missing key, the
 * database call or an empty result, is logged through Serilog and becomes StatusCode 0 with
 * "Please try again" and no Data. The actions keep no state of their own between requests.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController: ControllerBase
    {
        /// <summary>
        /// Deserializes the whole body into an Examination and passes it to
        /// ExaminationDbClient.GetEmployeewisePesonalDetail. Success is judged only by the first
        /// table of the returned DataSet, while Data carries every table. For example, if Tables[0]
        /// has no rows but Tables[1] has five, the caller gets StatusCode 0 and "No record
        /// found!!!" together with all five rows in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewisePesonalDetail()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                // Disposing the StreamReader also disposes Request.Body, so the body is read once
                // here and cannot be read again later in the action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                // A body of literal null deserializes to a null Examination, which is passed on
                // unchanged. Malformed JSON throws and ends in the catch block.
                Examination obj = JsonConvert.DeserializeObject<Examination>(jsonData);
                DataSet digest = await ExaminationDbClient.GetEmployeewisePesonalDetail(obj);
                // Newtonsoft.Json writes the DataSet as an object keyed by table name, with each
                // table as an array of row objects; that text is what
                // Common.EncryptAPIData_unicode receives.
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(digest)),
                    StatusCode = digest.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = digest.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Passing the exception object keeps its stack trace in the log. The response
                // carries no Data and no exception detail, so the log is the only record of the
                // cause.
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Follows the same flow as GetEmployeewisePesonalDetail, but sends the Examination to the
        /// audiometry query. The status reflects only the row count of the first returned table.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeewiseAudiometryDetail()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                Examination obj = JsonConvert.DeserializeObject<Examination>(jsonData);
                DataSet getEmployeewiseAudiometryDetail = await ExaminationDbClient.GetEmployeewiseAudiometryDetail(obj);
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(getEmployeewiseAudiometryDetail)),
                    StatusCode = getEmployeewiseAudiometryDetail.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = getEmployeewiseAudiometryDetail.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        [HttpPost]
        public async Task<CommonDataOut> CompareParameterResultAdd()
        {
            CommonDataOut jsonresult;
            try
            {
                long key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                // Reading into Dictionary<string, object> means each field is looked up by its
                // exact, case-sensitive key. A missing key throws KeyNotFoundException, and a JSON
                // null value makes the later ToString calls throw; both end in "Please try again".
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                var examination = new Examination();
                // Newtonsoft boxes JSON integers as long, so the Convert calls accept both numbers
                // and numeric strings. Non-numeric text throws FormatException, and a value above
                // int.MaxValue for ParameterId, SetupId1, SetupId2 or OrgId throws
                // OverflowException.
                long UserId = Convert.ToInt64(requestdata["UserId"]);
                examination.ParameterId = Convert.ToInt32(requestdata["ParameterId"]);
                examination.ParameterName = (requestdata["ParameterName"]).ToString();
                // SetupId1 and SetupId2 travel as separate arguments to the database call. The
                // text fields Setup1 and Setup2 are stored on the Examination as Setup and Setup2.
                int SetupId1 = Convert.ToInt32(requestdata["SetupId1"]);
                int SetupId2 = Convert.ToInt32(requestdata["SetupId2"]);
                examination.Setup = (requestdata["Setup1"]).ToString();
                examination.Setup2 = (requestdata["Setup2"]).ToString();
                examination.OrgId = Convert.ToInt32(requestdata["OrgId"]);
                // The integer from the database is both the payload and the status. Any value
                // above zero gives StatusCode 1. Zero or a negative value such as -1 gives
                // StatusCode 0 and "No record found!!!", yet the serialized -1 is still sent in
                // Data.
                int resposne = await ExaminationDbClient.CompareParameterResultAdd(UserId, examination, SetupId1, SetupId2);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The try block covers parsing as well as the database call, so a badly formatted
                // UserId and a database failure look the same to the caller.
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Passes only the UserId from the body to ExaminationDbClient.TempCompareParameterRemove.
        /// This DELETE request must therefore still carry a JSON body; an empty or missing body
        /// fails in deserialization or in the key lookup before the database is reached.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> TempCompareParameterRemove()
        {
            CommonDataOut jsonresult;
            try
            {
                long key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                long UserId = Convert.ToInt64(requestdata["UserId"]);
                // The int result is widened into the long key so it can share the
                // positive-means-success test. A return of 0 reads as "No record found!!!".
                int resposne = await ExaminationDbClient.TempCompareParameterRemove(UserId);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Takes AppointmentId and ReferSourceId from the body, both as long. The lookup is
        /// case-sensitive, so the body must use AppointmentId exactly, even though the local
        /// variable is spelled AppointmentID. A result of 0 or below maps to StatusCode 0, with the
        /// raw value still in Data.
        /// </summary>
        [HttpPut]
        public async Task<CommonDataOut> UpdateAppointmentRegistration()
        {
            CommonDataOut jsonresult;
            try
            {
                long key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                long AppointmentID = Convert.ToInt64(requestdata["AppointmentId"]);
                long ReferSourceId = Convert.ToInt64(requestdata["ReferSourceId"]);
                int resposne = await ExaminationDbClient.UpdateAppointmentRegistration(AppointmentID, ReferSourceId);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Reads no request body and takes no input; the whole list from
        /// ExaminationDbClient.ExportToExcelGeneralTemplate is serialized into Data. An empty list
        /// gives StatusCode 0, and a null list throws on Count and lands in the catch block.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportToExcelGeneralTemplate()
        {
            CommonDataOut jsonresult;
            try
            {
                List<GeneralTemplateParameter> dbresult = await ExaminationDbClient.ExportToExcelGeneralTemplate();
                List<GeneralTemplateParameter> digest = dbresult;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(digest)),
                    StatusCode = digest.Count > 0 ? 1 : 0,
                    StatusMessage = digest.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Deserializes the body into a Setup and returns the list of Setup items from the
        /// database. For example, a list of three items gives StatusCode 1 with all three in Data,
        /// while an empty list gives StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPrepareTemporaryList()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                Setup obj = JsonConvert.DeserializeObject<Setup>(jsonData);
                List<Setup> dbresult = await ExaminationDbClient.GetPrepareTemporaryList(obj);
                List<Setup> digest = dbresult;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(digest)),
                    StatusCode = digest.Count > 0 ? 1 : 0,
                    StatusMessage = digest.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Deserializes the body into the same Setup model that GetPrepareTemporaryList takes and
        /// returns the int from ExaminationDbClient.DeletePrepareTemporaryList. Zero or below is
        /// reported as "No record found!!!".
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> DeletePrepareTemporaryList()
        {
            CommonDataOut jsonresult;
            try
            {
                int key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                Setup obj = JsonConvert.DeserializeObject<Setup>(jsonData);
                int resposne = await ExaminationDbClient.DeletePrepareTemporaryList(obj);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Posts a Setup to ExaminationDbClient.CreateSetupEmployeeList and reports the returned
        /// int. Here key is an int, matching the return type, so the serialized Data is exactly the
        /// database value.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateSetupEmployeeList()
        {
            CommonDataOut jsonresult;
            try
            {
                int key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                Setup obj = JsonConvert.DeserializeObject<Setup>(jsonData);
                int resposne = await ExaminationDbClient.CreateSetupEmployeeList(obj);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Takes a CriteriaGroup rather than a Setup. The database returns a short, which is
        /// widened into the int key before the positive test, so Data serializes an int with the
        /// same numeric value.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> RemoveTempSetupEmployee()
        {
            CommonDataOut jsonresult;
            try
            {
                int key = 0;
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                CriteriaGroup obj = JsonConvert.DeserializeObject<CriteriaGroup>(jsonData);
                short resposne = await ExaminationDbClient.RemoveTempSetupEmployee(obj);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key > 0 ? 1 : 0,
                    StatusMessage = key > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        /// <summary>
        /// Takes no input and calls ExaminationDbClient.UpdateTemporaryData without using any
        /// result. ReturnCode is fixed at 1, so every call that does not throw reports StatusCode 1
        /// and "Success", and the "No record found!!!" branch is never taken.
        /// </summary>
        [HttpPut]
        public async Task<CommonDataOut> UpdateTemporaryData()
        {
            CommonDataOut jsonresult;
            try
            {
                int ReturnCode = 1;
                await ExaminationDbClient.UpdateTemporaryData();
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReturnCode)),
                    StatusCode = ReturnCode > 0 ? 1 : 0,
                    StatusMessage = ReturnCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Looks up a single string for the EmployeeId in the body, and success means that string
        /// is non-empty. An empty string gives StatusCode 0, while a null result throws on Length
        /// and is reported as "Please try again" rather than as no record.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeTargetGroup()
        {
            CommonDataOut jsonresult;
            try
            {
                string key = "";
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                // EmployeeId is read as long. Non-numeric text throws FormatException and is
                // reported as "Please try again".
                long empid = Convert.ToInt64(requestdata["EmployeeId"]);

                string resposne = await ExaminationDbClient.GetEmployeeTargetGroup(empid);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key.Length > 0 ? 1 : 0,
                    StatusMessage = key.Length > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// This body uses the keys orgId, XmlString and SetupId. Because the dictionary lookup is
        /// case-sensitive, a body sending OrgID instead of orgId throws KeyNotFoundException.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateImportEmployeePeriodic()
        {
            CommonDataOut jsonresult;
            try
            {
                string key = "";
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                int orgid = Convert.ToInt32(requestdata["orgId"]);
                // Convert.ToString turns a JSON null XmlString into an empty string instead of
                // throwing, so an empty value reaches the database call. The XML content is not
                // inspected in this action.
                string xmlString = Convert.ToString(requestdata["XmlString"]);
                int setupId = Convert.ToInt32(requestdata["SetupId"]);

                // The returned string is the whole answer: any non-empty text, whatever it says,
                // yields StatusCode 1 and "Success". Callers therefore read Data to learn the
                // validation outcome.
                string resposne = await ExaminationDbClient.ValidateImportEmployeePeriodic(orgid, xmlString, setupId);
                key = resposne;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(key)),
                    StatusCode = key.Length > 0 ? 1 : 0,
                    StatusMessage = key.Length > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        [HttpPost]
        public async Task<CommonDataOut> ImportPeriodicList()
        {
            CommonDataOut jsonresult;
            try
            {
                // TargetGroupName is fixed at "Done" and never reassigned. Any import that
                // completes without throwing reports StatusCode 1 with "Done" serialized in Data,
                // and a failing import shows only as "Please try again".
                string TargetGroupName = "Done";
                // Here parsing and the import call both run inside the using block, so the reader
                // stays open until the database call finishes.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    var jsonData = data;

                    // Reads the keys orgId, XmlString, StoreLocationId and SetupId with exact
                    // casing, as in ValidateImportEmployeePeriodic plus the location.
                    var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                    int orgid = Convert.ToInt32(requestdata["orgId"]);
                    string xmlString = Convert.ToString(requestdata["XmlString"]);
                    int locationid = Convert.ToInt32(requestdata["StoreLocationId"]);
                    int setupid = Convert.ToInt32(requestdata["SetupId"]);

                    // The arguments go in the order orgid, locationid, xmlString, setupid. This
                    // differs from the order the values are read and from
                    // ValidateImportEmployeePeriodic, which takes orgid, xmlString, setupId.
                    // ExaminationDbClient.ImportPeriodicList returns nothing to inspect.
                    await ExaminationDbClient.ImportPeriodicList(orgid, locationid, xmlString, setupid);
                }
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TargetGroupName)),
                    StatusCode = TargetGroupName.Length > 0 ? 1 : 0,
                    StatusMessage = TargetGroupName.Length > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Reads the keys roundid, LocationID and SetupGroupID with their exact casing, and
        /// converts each to int before querying analytics.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindAnalytics()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                int round_id = Convert.ToInt32(requestdata["roundid"]);
                int LocationID = Convert.ToInt32(requestdata["LocationID"]);
                int SetupGroupID = Convert.ToInt32(requestdata["SetupGroupID"]);
                // SearchCriteria is not taken from the body; it is always 1 for this action, so
                // callers cannot select another criteria value here.
                int SearchCriteria = 1;
                DataSet getDetails = await ExaminationDbClient.BindAnalytics(round_id, LocationID, SetupGroupID, SearchCriteria);
                DataSet dataResult = getDetails;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataResult)),
                    StatusCode = dataResult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataResult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Deserializes the body into a PeriodicDashboard and returns the DataSet from
        /// ExaminationDbClient.BindPeriodicGridDashboard, judged by the first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPeriodicGridDashboard()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                // jsonData is already a string, so ToString returns the same text before
                // deserialization.
                PeriodicDashboard PeriodicInput = JsonConvert.DeserializeObject<PeriodicDashboard>(jsonData.ToString());
                DataSet getDetails = await ExaminationDbClient.BindPeriodicGridDashboard(PeriodicInput);
                DataSet dataResult = getDetails;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataResult)),
                    StatusCode = dataResult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataResult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Needs OrgID and StoreLocationId. The returned DataSet can hold several tables for
        /// different lists, but the status looks only at Tables[0].
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FillDropDownList()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                int OrgID = Convert.ToInt32(requestdata["OrgID"]);
                int StoreLocationId = Convert.ToInt32(requestdata["StoreLocationId"]);
                DataSet getDetails = await ExaminationDbClient.FillDropDownList(OrgID, StoreLocationId);
                DataSet dataResult = getDetails;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataResult)),
                    StatusCode = dataResult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataResult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
        
        /// <summary>
        /// The body key SubGroup supplies the setupid argument. A caller sending SetupId instead
        /// gets KeyNotFoundException and "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindRound()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                int OrgID = Convert.ToInt32(requestdata["OrgID"]);
                int StoreLocationId = Convert.ToInt32(requestdata["StoreLocationId"]);
                int setupid = Convert.ToInt32(requestdata["SubGroup"]);
                DataSet getDetails = await ExaminationDbClient.BindRound(OrgID, StoreLocationId, setupid);
                DataSet dataResult = getDetails;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataResult)),
                    StatusCode = dataResult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataResult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }

        /// <summary>
        /// Needs only OrgID. As in the other DataSet actions, Data holds the full serialized
        /// DataSet, and the status reflects only the first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindOPDSearchDropDowns()
        {
            CommonDataOut jsonresult;
            try
            {
                string jsonData, data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    jsonData = data;
                }
                var requestdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                int OrgID = Convert.ToInt32(requestdata["OrgID"]);
                DataSet getDetails = await ExaminationDbClient.BindOPDSearchDropDowns(OrgID);
                DataSet dataResult = getDetails;
                jsonresult = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataResult)),
                    StatusCode = dataResult.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataResult.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jsonresult = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return jsonresult;
        }
    }
}
