/*
 * Exposes examination-related HTTP endpoints that turn a JSON request into a call on
 * ExaminationDbClient and wrap the outcome in a CommonDataOut envelope. Most actions read the raw
 * request body themselves. They deserialize it into a string-keyed dictionary or a typed model,
 * convert named fields to numbers or strings, and await the data layer; a few take framework-bound
 * parameters instead. Read actions serialize the returned DataSet or list to JSON, pass it through
 * Common.EncryptAPIData_unicode, and set StatusCode 1 and "Success" when the first table or list
 * has rows, otherwise 0 and "No record found!!!". Write actions report a fixed result code or the
 * count returned by the data layer. Every action catches all exceptions, logs them through
 * Serilog, and returns a fresh envelope with StatusCode 0 and "Please try again" rather than an
 * HTTP error.
 */
using Asp.Versioning;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers {
    public partial class ExaminationController : ControllerBase {

        #region Examination
        /// <summary>
        /// Expects a JSON object with lowercase "empid" and "orgid" keys, since the default
        /// dictionary lookup is case-sensitive. It fetches that employee's details for the
        /// organization and reports success only when the first returned table has at least one
        /// row.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> GetAllEmployeeDetailById() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                // The body is read to the end as a string before parsing. An empty body makes
                // DeserializeObject return null, so the key lookup below throws and the catch
                // block answers with "Please try again".
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                // A missing key throws KeyNotFoundException, and a JSON null converts to 0. A
                // numeric string such as "42" is parsed to 42, a non-numeric string throws
                // FormatException, and an orgid outside the Int32 range throws OverflowException.
                // Every one of these failures lands in the catch block.
                long empid = Convert.ToInt64(dynamicClientResponse["empid"]);
                int orgid = Convert.ToInt32(dynamicClientResponse["orgid"]);

                dset = await ExaminationDbClient.GetAllEmployeeDetailById(empid, orgid);

                // The whole DataSet, every table included, is serialized to JSON and passed
                // through EncryptAPIData_unicode. Data is filled even when the first table is
                // empty, so the client receives the payload alongside StatusCode 0.
                CommonData.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                // Only Tables[0] decides the status: a DataSet with rows in later tables but none
                // in the first still yields 0. If the DataSet has no tables at all, the indexer
                // throws and the catch block replaces the envelope.
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0  ? 1: 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0 ) ? "Success" : "No record found!!!";
            } catch (Exception ex) {
                Log.Error(ex, ex.Message);
                // A new envelope replaces the one being built, so any Data already assigned before
                // the failure is dropped. The client sees only StatusCode 0 and the generic
                // message, while the details go to the log.
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }


        /// <summary>
        /// Reads "ExaminationId" from the body and returns every table the data layer produces for
        /// that examination, using the same first-table row check for the status.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> GetExaminationDetails() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                // The key must match "ExaminationId" exactly; a body using "examinationId" fails
                // the lookup and gets the retry message.
                long examId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);

                dset = await ExaminationDbClient.GetExaminationDetails(examId);

                CommonData.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Fetches audiometry data for one examination. The body must carry "ExaminationId",
        /// "OrgId" and "flg", and each is passed straight through as a number to
        /// BindAudiometryDatas.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> BindAudiometryDatas() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long id = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                int orgid = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                // flg is forwarded unchanged, and its values are interpreted only by
                // BindAudiometryDatas.
                int flg = Convert.ToInt32(dynamicClientResponse["flg"]);
                dset = await ExaminationDbClient.BindAudiometryDatas(id, orgid, flg);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Creates general-template examination rows from "ExaminationId", "OrgId", "SourceTypeId"
        /// and the text field "str".
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateExamination() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                // ResultCode is fixed at 1 and nothing below changes it. The envelope therefore
                // reports 1 and "Success" whenever execution reaches the end of the try block;
                // only an exception produces 0.
                int ResultCode = 1;
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long ExaminationId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                int SourceTypeId = Convert.ToInt32(dynamicClientResponse["SourceTypeId"]);
                string str = Convert.ToString(dynamicClientResponse["str"]);
                // Arguments go in the order ExaminationId, SourceTypeId, OrgId, str, which differs
                // from the order the keys are read above. Both middle values are ints, so swapping
                // them would still compile; keep this order when editing the call.
                ExaminationDbClient.CreateGeneralTemplateExamination(ExaminationId,SourceTypeId,OrgId,str);
                // Data carries the serialized number 1 rather than any record, and it passes
                // through EncryptAPIData_unicode like the read actions.
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode  > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Handled as HTTP PUT. Instead of a dictionary, the body is deserialized straight into a
        /// GeneralTemplateExamination, so JSON property names map onto that type's members and,
        /// under Newtonsoft's default settings, unmatched properties are ignored.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPut]
        public async Task<CommonDataOut> UpdateGeneralTemplate() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                GeneralTemplateExamination GeneralTemplateData;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    GeneralTemplateData =
                        JsonConvert.DeserializeObject<GeneralTemplateExamination>(BodyData);
                }

                // If the body was empty, GeneralTemplateData is null and is passed on as such. Any
                // exception UpdateGeneralTemplate raises is caught below.
                await ExaminationDbClient.UpdateGeneralTemplate(GeneralTemplateData);
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Accepts a TestRequest in the body via HTTP PUT and saves the test results it holds. The
        /// reply is the same fixed success code used by the other write actions.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPut]
        public async Task<CommonDataOut> UpdateTestResults() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                TestRequest TestData;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    TestData =
                        JsonConvert.DeserializeObject<TestRequest>(BodyData);
                }

                // Nothing returned by the data layer is inspected; completing the await alone
                // leads to StatusCode 1.
                await ExaminationDbClient.UpdateTestResults(TestData);
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Takes the same four keys as CreateGeneralTemplateExamination and passes them in the same
        /// order. The data-layer call is awaited, so a failure inside CreateTestResults surfaces
        /// here and is reported as StatusCode 0.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> CreateTestResults() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long ExaminationId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                int SourceTypeId = Convert.ToInt32(dynamicClientResponse["SourceTypeId"]);
                string str = Convert.ToString(dynamicClientResponse["str"]);
                await ExaminationDbClient.CreateTestResults(ExaminationId,SourceTypeId,OrgId,str);
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode  > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Deserializes the body into an Auditory model and hands it to SaveAudiometry. The client
        /// receives 1 once the await completes.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> SaveAudiometry() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                Auditory ObjData;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    ObjData =
                        JsonConvert.DeserializeObject<Auditory>(BodyData);
                }

                await ExaminationDbClient.SaveAudiometry(ObjData);
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode  > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0 ) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Saves audiometry detail text for one examination and audiometry record. "AudioId" is
        /// read as a 64-bit number alongside "ExaminationId", "OrgId" and "str".
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> SaveAudiometryDetail() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long ExaminationId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                long AudioId = Convert.ToInt64(dynamicClientResponse["AudioId"]);
                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                string str = Convert.ToString(dynamicClientResponse["str"]);
                // Here str comes before OrgId in the call, the reverse of the general-template
                // actions; the argument order follows SaveAudiometryDetail's own parameter list.
                await ExaminationDbClient.SaveAudiometryDetail(ExaminationId, AudioId, str, OrgId);
                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0 ) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Reads the same four keys as SaveAudiometryDetail and sends them, in the same order, to
        /// SaveAudiometryDetailR instead. The envelope is built identically.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> SaveAudiometryDetailR() {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int ResultCode = 1;
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long ExaminationId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                long AudioId = Convert.ToInt64(dynamicClientResponse["AudioId"]);
                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                string str = Convert.ToString(dynamicClientResponse["str"]);
                await ExaminationDbClient.SaveAudiometryDetailR(ExaminationId, AudioId, str, OrgId);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                CommonData.StatusCode = ResultCode  > 0 ? 1 : 0;
                CommonData.StatusMessage = (ResultCode > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// The body needs "ExaminationId", "EmployeeId", "OrgId", "str" and
        /// "ParticipantSourceTypeId", and a missing one fails the whole request. The DataSet from
        /// GetNextPreviousExamination is returned as-is.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> GetNextPreviousExamination() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long examId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);
                long empId = Convert.ToInt64(dynamicClientResponse["EmployeeId"]);
                int orgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                string str = Convert.ToString(dynamicClientResponse["str"]);
                int partTypeId = Convert.ToInt32(dynamicClientResponse["ParticipantSourceTypeId"]);

                // The call passes str third and orgId fourth, between the employee id and the
                // participant type, matching GetNextPreviousExamination's parameter order rather
                // than the order the keys are read.
                dset = await ExaminationDbClient.GetNextPreviousExamination(examId, empId, str, orgId, partTypeId);

                CommonData.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                 Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Returns the DataSet GetPulmonaryResults yields for the examination named by
        /// "ExaminationId". The status follows the row count of its first table.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> GetPulmonaryResults() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                long ExaminationId = Convert.ToInt64(dynamicClientResponse["ExaminationId"]);

                dset = await ExaminationDbClient.GetPulmonaryResults(ExaminationId);

                CommonData.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Needs only "OrgId" from the body and returns whatever tables BindDoctorDropdowns builds
        /// for that organization. StatusCode depends solely on the first of them.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> BindDoctorDropdowns() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);


                dset = await ExaminationDbClient.BindDoctorDropdowns(OrgId);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Maps short body keys onto an Examination object used as a search filter. "code" and
        /// "name" go to PatientCode and PatientName, "doctor" to DoctorEmployeeId, and "orgid",
        /// "mtyp" and "storelocation" to the matching ids. All nine keys read here must be present.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> SearchPatientList() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                Examination data = new Examination();
                // pageindex travels separately from the filter object, and a JSON null gives page
                // 0.
                int pageindex = Convert.ToInt32(dynamicClientResponse["pageindex"]);
                data.PatientCode = Convert.ToString(dynamicClientResponse["code"]);
                data.PatientName = Convert.ToString(dynamicClientResponse["name"]);
                data.DoctorEmployeeId = Convert.ToInt64(dynamicClientResponse["doctor"]);
                // The date bounds stay as strings and are not parsed in this action, so no date
                // validation happens before SearchPatientList receives them.
                string fdate = Convert.ToString(dynamicClientResponse["fdate"]);
                string tdate = Convert.ToString(dynamicClientResponse["tdate"]);
                data.OrgId = Convert.ToInt32(dynamicClientResponse["orgid"]);
                data.MainTypeId = Convert.ToInt32(dynamicClientResponse["mtyp"]);
                data.StoreLocationId = Convert.ToInt32(dynamicClientResponse["storelocation"]);

                dset = await ExaminationDbClient.SearchPatientList(pageindex, data, fdate, tdate);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                 Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Returns vital details for a registration within an organization. The data-layer call
        /// takes RegistrationId first even though OrgId is read first.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public async Task<CommonDataOut> GetPatientVitalDetails() {
            DataSet dset;
            CommonDataOut CommonData = new CommonDataOut();
            try {
                Dictionary<string, object> dynamicClientResponse;
                string BodyData;
                using (var sr = new StreamReader(Request.Body)) {
                    BodyData = await sr.ReadToEndAsync();
                    dynamicClientResponse =
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(BodyData);
                }

                int OrgId = Convert.ToInt32(dynamicClientResponse["OrgId"]);
                long RegistrationId = Convert.ToInt64(dynamicClientResponse["RegistrationId"]);


                dset = await ExaminationDbClient.GetPatientVitalDetails(RegistrationId, OrgId);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dset));
                CommonData.StatusCode = dset.Tables[0].Rows.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (dset.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

        /// <summary>
        /// Parameters here are supplied by ASP.NET Core model binding rather than read from the
        /// body by hand, and ActionName fixes the action name used for routing. The status is
        /// decided by the length of the returned list rather than by a DataTable.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Microsoft.AspNetCore.Mvc.ActionName("GetGeneralTemplateUpdateDetail")]
        public async Task<CommonDataOut> GetGeneralTemplateUpdateDetail(GeneralTemplateParameter TestRequestDetailsData,string str) {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                List<GeneralTemplateParameter> li;

                li= await ExaminationDbClient.GetGeneralTemplateUpdateDetail(TestRequestDetailsData,str);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(li));
                // A null list would throw here and be reported as "Please try again". An empty
                // list gives StatusCode 0, while Data still holds the serialized empty array.
                CommonData.StatusCode = li.Count > 0 ? 1 : 0;
                CommonData.StatusMessage = (li.Count > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                 Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

       /// <summary>
       /// Receives the whole list of template parameters through model binding and forwards it in
       /// one call. The integer returned by UpdateGeneralTemplateDetail becomes both the payload
       /// and the status.
       /// </summary>
       [Microsoft.AspNetCore.Mvc.HttpPut]
       [Microsoft.AspNetCore.Mvc.ActionName("UpdateGeneralTemplateDetail")]
       public async Task<CommonDataOut> UpdateGeneralTemplateDetail(List<GeneralTemplateParameter> objList) {
            CommonDataOut CommonData = new CommonDataOut();
            try {
                int i=0 ;
                i= await ExaminationDbClient.UpdateGeneralTemplateDetail(objList);

                CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(i));
                // Any positive value means success. Zero or a negative value yields StatusCode 0
                // with the "No record found!!!" message, even though this is an update.
                CommonData.StatusCode = i > 0 ? 1 : 0;
                CommonData.StatusMessage = (i > 0) ? "Success" : "No record found!!!";
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonData = new CommonDataOut {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return CommonData;
        }

      /// <summary>
      /// Same shape as UpdateGeneralTemplateDetail, but for a list of Examination items sent to
      /// UpdateVitalTemplateDetail. A positive return means success, and the returned number itself
      /// is serialized into Data.
      /// </summary>
      [Microsoft.AspNetCore.Mvc.HttpPut]
       [Microsoft.AspNetCore.Mvc.ActionName("UpdateVitalTemplateDetail")]
       public async Task<CommonDataOut> UpdateVitalTemplateDetail(List<Examination> objList) {
           CommonDataOut CommonData = new CommonDataOut();
           try {
               int i=0 ;
               i= await ExaminationDbClient.UpdateVitalTemplateDetail(objList);

               CommonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(i));
               CommonData.StatusCode = i > 0 ? 1 : 0;
               CommonData.StatusMessage = (i > 0) ? "Success" : "No record found!!!";


           }



       
           catch (Exception ex) {
                // The exception object is logged so its stack trace reaches Serilog; the client
                // gets only the generic retry message.
                Log.Error(ex, ex.Message);
               CommonData = new CommonDataOut {
                   StatusCode = 0,
                   StatusMessage = "Please try again"
               };
           }
           return CommonData;

       }


        #endregion
    }
}
