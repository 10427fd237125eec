/*
 * Exposes POST actions that handle dependents, disease (diagnosis) master records, vitals, visit
 * documents, referral lists and a few lookups. Most actions read the raw request body once and
 * deserialize it with Newtonsoft.Json into either a string dictionary or a typed model. The input
 * goes to a data-access field (_OPDQuickDB, _ExaminationDB or _EntityMasterDB) that lives in
 * another part of this partial class. The result is then serialized to JSON, passed through
 * Common.EncryptAPIData_unicode and placed in CommonDataOut.Data with a status code and message.
 * Exceptions are logged with Serilog and turned into a failure CommonDataOut rather than being
 * rethrown, so clients must check StatusCode instead of expecting an HTTP error.
 */
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using System.Linq;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Builds an Examination from a flat JSON object of strings and saves it as a new
        /// dependent. The keys EmpId, Code, RelationId, Name, BloodGroup, DateOfBirth, Age and
        /// Gender must all be present, because a missing key makes the indexer throw
        /// KeyNotFoundException and the caller gets "Please try again". The organisation and acting
        /// user come from SecuritySession, not from the body, so a client cannot choose them.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> AddNewDependent()
        {
            try
            {
                Dictionary<string, string> request;
                string jsonContent_D;
                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once in this action, and nothing later in the request can read it again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    // Every value must arrive as a JSON string or a value Newtonsoft can turn into
                    // one. A nested object or array under any key makes deserialization into
                    // Dictionary<string, string> throw, which the catch reports as a failure.
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent_D);
                }


                Examination examination_O = new Examination();
                // Convert.ToInt64 on a null value yields 0, but a non-numeric text such as "abc"
                // throws FormatException and ends in the generic failure response.
                examination_O.EmployeeId = Convert.ToInt64(request["EmpId"]);
                examination_O.ParticipantCode = request["Code"];
                // RelationId is not stored on the Examination. It travels to AddNewDependent as
                // its own argument, together with the unparsed DateOfBirth string.
                int relationId = Convert.ToInt32(request["RelationId"]);
                examination_O.ParticipantName = request["Name"];
                examination_O.BloodGroup = request["BloodGroup"];
                string DateOfBirth = request["DateOfBirth"];
                examination_O.Age = Convert.ToInt32(request["Age"]);
                examination_O.GenderId = Convert.ToInt32(request["Gender"]);

                // OrgId is always taken from the logged-in profile, so any organisation value in
                // the body is ignored.
                examination_O.OrgId = SecuritySession.UserProfile.OrgId;

                DataSet dataset_O = await _ExaminationDB.AddNewDependent(examination_O, relationId, DateOfBirth, SecuritySession.UserProfile.UserId);

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The DataSet returned by the data layer is serialized whole, so the client
                // receives every table and row it contains.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataset_O));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                // The exception is only logged here. Control falls through to the shared failure
                // response below the catch.
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Returns the disease-system dropdown list with no request input. An empty list still
        /// produces an encrypted empty JSON array in Data, but with StatusCode 0 and "No record
        /// found!!!". A null list throws on Count and ends in "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DiseaseSystemDropdown()
        {
            try
            {
                List<DDlRoundDropDownList> diseaseSystemList = await _OPDQuickDB.DiseaseSystemDropdown();
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(diseaseSystemList));
                commonDataOutObj.StatusCode = diseaseSystemList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = diseaseSystemList.Count > 0 ? "Success" : "No record found!!!";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }


        /// <summary>
        /// Searches disease masters using criteria deserialized into a DiseaseMaster. Success
        /// depends only on the list not being null, so an empty result still reports StatusCode 1
        /// and "Success". An empty request body deserializes to null, and that null reaches
        /// GetDiseaseList unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchDiseaseList()
        {
            try
            {
                DiseaseMaster diseaseMaster;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    diseaseMaster = JsonConvert.DeserializeObject<DiseaseMaster>(jsonContent_D);
                }
                var diseaseMasterList = await _OPDQuickDB.GetDiseaseList(diseaseMaster);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(diseaseMasterList));
                commonDataOutObj.StatusCode = diseaseMasterList != null ? 1 : 0;
                commonDataOutObj.StatusMessage = diseaseMasterList != null ? "Success" : "No record found!!!";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Creates a disease master record from the posted DiseaseMaster and returns the long
        /// produced by CreateDisease, which is typically the new identifier. StatusCode is 1
        /// whatever that value is, so a client must inspect the returned number itself to detect a
        /// rejected insert.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveDaignosisMaster()
        {
            try
            {
                DiseaseMaster diseaseMaster;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    diseaseMaster = JsonConvert.DeserializeObject<DiseaseMaster>(jsonContent_D);
                }
                long returnValue = await _OPDQuickDB.CreateDisease(diseaseMaster);

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValue));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Updates a disease master from the posted DiseaseMaster. The int returned by
        /// UpdateDisease is sent back in Data, while StatusCode stays 1 for any value that returns
        /// without an exception, including 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateDaignosisMaster()
        {
            try
            {
                DiseaseMaster diseaseMaster;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    diseaseMaster = JsonConvert.DeserializeObject<DiseaseMaster>(jsonContent_D);
                }
                int returnValue = await _OPDQuickDB.UpdateDisease(diseaseMaster);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValue));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Deletes the disease master identified by the posted DiseaseMaster through DeleteRecord.
        /// Like the update, success is reported for any returned count, and only an exception
        /// yields StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteDaignosisMaster()
        {
            try
            {
                DiseaseMaster diseaseMaster;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    diseaseMaster = JsonConvert.DeserializeObject<DiseaseMaster>(jsonContent_D);
                }
                int returnValue = await _OPDQuickDB.DeleteRecord(diseaseMaster);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValue));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Despite the name, no spreadsheet is produced here. The full static disease list is
        /// serialized to JSON, and building any Excel file is left to the client.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportToExcelStaticDisease()
        {
            try
            {
                List<DiseaseMaster> daignosisMasterList = await _OPDQuickDB.ExportToExcelStaticDisease();

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(daignosisMasterList));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }
        /// <summary>
        /// Passes the posted Examination to the data layer and returns its list of name/value
        /// tuples. Newtonsoft serializes each Tuple as an object with Item1 and Item2 properties,
        /// so the client receives, for example, [{"Item1":"key","Item2":value}].
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BenifiterSearchItemSelect()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                Examination getExamination_O;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    getExamination_O = JsonConvert.DeserializeObject<Examination>(jsonContent_D);
                }
                List<Tuple<string, object>> tupledList_O = await _OPDQuickDB.BenifiterSearchItemSelect(getExamination_O);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(tupledList_O));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // On failure the response object created before the try is replaced, not reused, so no
            // partly set fields leak into the error reply.
            commonDataOutObj = new CommonDataOut();
            commonDataOutObj.StatusCode = 0;
            commonDataOutObj.StatusMessage = "Please try again";
            return commonDataOutObj;
        }

        /// <summary>
        /// Reads incidentId and IsCustomLog from the body and returns the integer flag computed by
        /// GetIncidentFlagNN.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentFlagNN()
        {
            Dictionary<string, string> request;
            CommonDataOut _commonDataOutObj = new CommonDataOut();
            try
            {
                long incidentId;
                bool isCustomLog;
                string jsonContent_O;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_O = body;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent_O);
                }
                // Dictionary lookups are case-sensitive here: the key must be exactly "incidentId"
                // with a lowercase i, and the next one exactly "IsCustomLog".
                incidentId = Convert.ToInt64(request["incidentId"]);
                // Convert.ToBoolean accepts "true" or "False" in any letter case, but "1" or "yes"
                // throw FormatException and produce the failure response.
                isCustomLog = Convert.ToBoolean(request["IsCustomLog"]);
                int returnValue = await _OPDQuickDB.GetIncidentFlagNN(incidentId, isCustomLog);
                _commonDataOutObj = new CommonDataOut();
                _commonDataOutObj.StatusCode = 1;
                _commonDataOutObj.StatusMessage = "Success";
                _commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValue));
                return _commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Synchronous action that returns the configured default organisation id with no request
        /// input. In configuration paths the colon separates sections, so the value comes from
        /// DefaultOrgId inside the appSettings section.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetDefaultOrgId()
        {
            try
            {
                // A missing key makes the indexer return null, so ToString throws
                // NullReferenceException. A non-integer value such as "1a" makes Int32.Parse throw
                // FormatException. Both end in "Please try again".
                int defaultOrgId = Int32.Parse(_Configuration["appSettings:DefaultOrgId"].ToString());
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(defaultOrgId));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Notifies the entities of a fixed type about an accident involving the posted employee.
        /// It fetches those entities, keeps the ones with designation 1 or 2 and lets
        /// SendAccidentAlert dispatch to them. The status returned depends on the result codes
        /// reported by that call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SendAccidentAlert()
        {
            List<EntityMaster> entityMasterList = new List<EntityMaster>();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                Dictionary<string, string> request;
                string jsonContent_O;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_O = body;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent_O);
                }
                string employeeCode = request["EmployeeCode"];
                string employeeName = request["EmployeeName"];
                EntityMaster entityMaster_O = new EntityMaster();
                // The entity type is fixed at 2012 as written here, so changing which recipients
                // are queried means changing this constant.
                entityMaster_O.EntityTypeId = 2012;
                entityMasterList = await _EntityMasterDB.GetAllEntitys(entityMaster_O);
                if (entityMasterList.Count > 0)
                {
                    // The filter runs only on a non-empty list. An empty list is passed on
                    // unchanged, so SendAccidentAlert must cope with zero recipients.
                    entityMasterList = entityMasterList.Where(m => m.DesignationId == 1 || m.DesignationId == 2).ToList();
                }
                Dictionary<string, string> sendAlert = await _OPDQuickDB.SendAccidentAlert(entityMasterList, employeeCode, employeeName);
                foreach (KeyValuePair<string, string> send in sendAlert)
                {
                    // Result keys are parsed as integers. A key of -101, -3 or -2 is copied into
                    // StatusCode together with its message, and a non-numeric key throws
                    // FormatException, which ends in the generic failure.
                    if (Convert.ToInt32(send.Key) == -101 || Convert.ToInt32(send.Key) == -3 || Convert.ToInt32(send.Key) == -2)
                    {
                        commonDataOutObj.StatusCode = Convert.ToInt32(send.Key);
                        commonDataOutObj.StatusMessage = send.Value;
                        break;
                    }
                    else if (Convert.ToInt32(send.Key) == 1)
                    {
                        commonDataOutObj.StatusCode = Convert.ToInt32(send.Key);
                        commonDataOutObj.StatusMessage = send.Value;
                    }
                    return commonDataOutObj;
                }
                // Reached when the data layer returns an empty dictionary, in which case the
                // response keeps its default status and has no message.
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }
        /// <summary>
        /// Inserts several vitals readings in one call from a flat key/value body and returns the
        /// long result. Only a positive result counts as success. Zero or a negative value gives
        /// StatusCode 0, "Please try again." and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertMultipleVitalsBulk()
        {
            // A single response object serves both the success path and the catch block, so the
            // one return at the end always sends whatever state this object holds.
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                Dictionary<string, string> jsonObject;
                long result;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    string jsonContent = body;
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);
                }

                result = await _OPDQuickDB.InsertMultipleVitalsBulk(jsonObject);
                if (result > 0)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "Please try again.";
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again.";
            }

            return commonDataOutObj;
        }


        /// <summary>
        /// Loads a dynamic list of vitals for the criteria in the posted key/value object and
        /// returns the resulting DataSet. Newtonsoft's DataSet converter writes it as an object
        /// that maps each table name to an array of row objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDynamicMultipleVitalsList()
        {
            try
            {
                Dictionary<string, string> jsonObject;
                string jsonContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent = body;
                    jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);
                }
                DataSet dataset_O = await _OPDQuickDB.GetDynamicMultipleVitalsList(jsonObject);

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataset_O));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Lists the documents attached to a visit for the posted employee search model. Unlike
        /// most actions here, this one uses ErrorCodes values: NoRecordFound when the list is null
        /// or empty, and RequestFailure with an administrator message when an exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDocumentsForVisit()
        {
            try
            {
                MRODocumentSearchEmployee empMRODocument;
                string jsonContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent = body;
                    empMRODocument = JsonConvert.DeserializeObject<MRODocumentSearchEmployee>(jsonContent.ToString());
                }
                List<MRODocumentSearchEmployee> documentList = await _OPDQuickDB.GetDocumentsForVisit(empMRODocument);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(documentList));
                // A null list still serializes to the JSON text null in Data, so clients should
                // branch on StatusCode rather than decrypt and test Data.
                commonDataOutObj.StatusCode = (documentList != null && documentList.Count > 0) ? 1 : (int)ErrorCodes.NoRecordFound;
                commonDataOutObj.StatusMessage = (documentList != null && documentList.Count > 0) ? "Success" : "No record found!!!";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = (int)ErrorCodes.RequestFailure;
            _commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            return _commonDataOutObj;
        }
        /// <summary>
        /// Forwards the posted key/value object unchanged to the data layer, which decides which
        /// keys it reads, and returns the matching refer-to-doctor rows as a serialized DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDReferToDoctorBasedOnDesignation()
        {
            try
            {
                Dictionary<string, string> request;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent_D);
                }
                DataSet returnValueDataSetOutPut = await _OPDQuickDB.GetOPDReferToDoctorBasedOnDesignation(request);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValueDataSetOutPut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Same pattern as the designation-based referral lookup: the whole request dictionary is
        /// passed on and the coach list DataSet comes back in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetReferToCoachList()
        {
            try
            {
                Dictionary<string, string> request;
                string jsonContent_D;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent_D = body;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent_D);
                }
                DataSet returnValueDataSetOutPut = await _OPDQuickDB.GetReferToCoachList(request);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValueDataSetOutPut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Returns the risk category details DataSet without reading the request body. Any
        /// non-throwing result counts as success, even if its tables are empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetRiskCategoryDetails()
        {
            try
            {
                DataSet returnValueDataSetOutPut = await _OPDQuickDB.GetRiskCategoryDetails();
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(returnValueDataSetOutPut));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Returns the data-entry templates for an OPD screen, using the posted key/value criteria,
        /// as a serialized DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DataEntryTemplateListOnOpd()
        {
            try
            {
                Dictionary<string, string> examination;
                string jsonContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent = body;
                    examination = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);
                }

              DataSet  DataSetObj = await _OPDQuickDB.DataEntryTemplateListOnOpd(examination);
                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DataSetObj));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }

        /// <summary>
        /// Processes prescription text from the posted key/value object. The data layer builds the
        /// CommonDataOut itself, and this action returns it as-is without calling
        /// EncryptAPIData_unicode, so its status, message and Data format are set entirely by
        /// PrescriptionTextProcess.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PrescriptionTextProcess()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                Dictionary<string, string> request; // dynamic model instead of exams as we need some params not just exams
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    var jsonContent = body;
                    request = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent.ToString());
                }

                commonDataOutObj = await _OPDQuickDB.PrescriptionTextProcess(request);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // If the exception comes before or during the data-layer call, the pre-created
                // empty response is still the one in use. It receives -1, which separates this
                // failure from the 0 used by neighbouring actions.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Posts a PopupAlert to the examination data layer, not the OPD one, and returns the long
        /// count it computes. StatusCode 1 is set for any value, including 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDayRangeForNoOfOPDCount()
        {
            try
            {
                // The zero start value is always overwritten by the awaited call before use,
                // because an exception skips straight to the catch.
                long result = 0;
                PopupAlert popupAlert;
                string jsonContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    jsonContent = body;
                    popupAlert = JsonConvert.DeserializeObject<PopupAlert>(jsonContent);
                }
                result = await _ExaminationDB.GetDayRangeForNoOfOPDCount(popupAlert);

                CommonDataOut commonDataOutObj = new CommonDataOut();
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            CommonDataOut _commonDataOutObj = new CommonDataOut();
            _commonDataOutObj.StatusCode = 0;
            _commonDataOutObj.StatusMessage = "Please try again";
            return _commonDataOutObj;
        }



    }
}
