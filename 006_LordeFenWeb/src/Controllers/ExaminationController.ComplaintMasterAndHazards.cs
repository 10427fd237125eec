/*
 * Exposes POST and DELETE endpoints for examination reference data: disease and complaint masters,
 * area exposure hazards, popup alerts, injury referrals and pending-employee lists. Each reads the
 * raw JSON request body, hands the parsed values to ExaminationDbClient or
 * ExaminationServiceClient, and wraps the outcome in a CommonDataOut. The result is serialized
 * with Newtonsoft and passed through Common.EncryptAPIData_unicode before it is stored in Data, so
 * callers get Data in that form rather than as plain JSON. Most endpoints set StatusCode 1 with
 * "Success" or 0 with "No record found!!!" from a null, count, positive-value or date check, and
 * they turn any exception into StatusCode 0 with "Please try again" after logging it through
 * Serilog. The PME and injury endpoints instead copy the status fields from the service result,
 * and no state is shared between requests.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Serilog;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>Get Disease List</summary>
        [HttpPost]
        [ActionName("GetDiseaseList")]
        public async Task<CommonDataOut> GetDiseaseList()
        {
            // The response object is created before the try so that the catch block can still fill
            // in an error status, and the same instance is returned on every path.
            CommonDataOut commonDataOutObj = new();
            try
            {
                DiseaseMaster diseaseMasterObj;
                List<DiseaseMaster> diseaseMasterList;
                Dictionary<string, object> jsonObj;
                // Request.Body is read to the end as one string, and disposing the reader at the
                // end of the using also disposes the request stream it wraps.
                using (StreamReader reader = new (Request.Body))
                {
                   
                        var json = await reader.ReadToEndAsync();
                        // The body is first parsed into a loose dictionary. With Newtonsoft, a
                        // nested JSON object under a key arrives as a JObject, so the next line
                        // turns it back into text with ToString and deserializes it a second time
                        // into DiseaseMaster.
                        jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                        // Dictionary keys are case-sensitive here, so the request must contain
                        // exactly "DiseaseMasterObject" and "CurrentAlphabet". A missing key
                        // throws KeyNotFoundException, and an empty body yields a null dictionary;
                        // both end in the catch with "Please try again".
                        diseaseMasterObj = JsonConvert.DeserializeObject<DiseaseMaster>(jsonObj["DiseaseMasterObject"].ToString());
                    
                }
                // CurrentAlphabet is passed on as text, and a JSON null under that key makes
                // ToString throw, which the catch reports as a failure.
                diseaseMasterList = await ExaminationDbClient.GetDiseaseList(diseaseMasterObj, jsonObj["CurrentAlphabet"].ToString());
                // Only null counts as "no record" here, not an empty list, so a result of [] still
                // returns StatusCode 1 with Data holding the encoded text "[]".
                if (diseaseMasterList != null)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(diseaseMasterList));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    // On this branch diseaseMasterList is null, so the serialized payload is the
                    // JSON literal null; Data is still set so the client gets a value in this
                    // branch too.
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(diseaseMasterList));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its own message as the template, and Data is left
                // as it was when the response was constructed.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>Get Examination Area Record Id</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationAreaRecordId()
        {
            // Expects a flat JSON object with "examinationId" and "AreaId"; the mixed casing must
            // be matched exactly because the dictionary lookup is case-sensitive.
            CommonDataOut commonDataOutObj = new();
            try
            {
                List<long> examinationAreaRecordIdList;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                   
                }
                // Convert.ToInt64 accepts the boxed long that Newtonsoft produces for integers and
                // also numeric strings such as "42". A JSON null under the key gives 0, and a
                // non-numeric string throws FormatException into the catch.
                long examinationId = Convert.ToInt64(jsonObj["examinationId"]);
                // Convert.ToInt32 on a fractional JSON number rounds to the nearest integer with
                // ties to even, so 2.5 becomes 2 and 3.5 becomes 4. Values beyond the int range
                // throw OverflowException.
                int AreaId = Convert.ToInt32(jsonObj["AreaId"]);
                examinationAreaRecordIdList = await ExaminationDbClient.GetExaminationAreaRecordId(examinationId, AreaId);
                // Unlike GetDiseaseList, success here requires at least one id. An empty list
                // gives StatusCode 0, and a null list would throw on Count and end as "Please try
                // again".
                if (examinationAreaRecordIdList.Count > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreaRecordIdList));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreaRecordIdList));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns pending-employee data from ExaminationServiceClient. The body is deserialized
        /// straight into PMEPendingEmployeeIn, and StatusCode and StatusMessage come from the
        /// service result rather than being decided here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PMEPendingEmployeeListGet()
        {
            CommonDataOut commonDataOutObj = new ();
            PMEPendingEmployeeList PMEPendingEmployeeListObj = new ();
            PMEPendingEmployeeIn PMEPendingEmployeeInObj = new ();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    PMEPendingEmployeeInObj = JsonConvert.DeserializeObject<PMEPendingEmployeeIn>(json.ToString());
                    
                }
                // The instances created with new () above are replaced by the deserialized request
                // and the service result. If the service returns null, reading StatusCode throws
                // and only the log entry is left.
                PMEPendingEmployeeListObj = await ExaminationServiceClient.PMEPendingEmployeeList(PMEPendingEmployeeInObj);
                commonDataOutObj.StatusCode = PMEPendingEmployeeListObj.StatusCode;
                commonDataOutObj.StatusMessage = PMEPendingEmployeeListObj.StatusMessage;
                // Data carries the whole service result, including its own StatusCode and
                // StatusMessage, so the client sees those values twice: once in the envelope and
                // once inside the encoded payload.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PMEPendingEmployeeListObj));
                
            }
            catch (Exception ex)
            {
                // This catch only logs, so StatusCode and StatusMessage keep the values the new
                // CommonDataOut started with. The DB-backed endpoints differ here: they set 0 and
                // "Please try again".
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Follows the same flow as PMEPendingEmployeeListGet, using InjuryReferCountIn as the
        /// request and InjuryReferCount on ExaminationServiceClient for the result and status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InjuryReferCount()
        {
            CommonDataOut commonDataOutObj = new ();
            InjuryReferCountList InjuryReferCountListObj = new ();
            InjuryReferCountIn InjuryReferCountInObj = new ();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    InjuryReferCountInObj = JsonConvert.DeserializeObject<InjuryReferCountIn>(json.ToString());
                }
                InjuryReferCountListObj = await ExaminationServiceClient.InjuryReferCount(InjuryReferCountInObj);
                commonDataOutObj.StatusCode = InjuryReferCountListObj.StatusCode;
                commonDataOutObj.StatusMessage = InjuryReferCountListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InjuryReferCountListObj));
            }
            catch (Exception ex)
            {
                // As in PMEPendingEmployeeListGet, failures are logged only, and the envelope is
                // returned with its initial status fields and no Data.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Follows the same pattern again for the employees behind an injury referral, with
        /// InjuryReferEmployeeIn as input and the service result serialized whole into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InjuryReferEmployeeList()
        {
            CommonDataOut commonDataOutObj = new ();
            InjuryReferEmployeeList InjuryReferEmployeeListObj = new ();
            InjuryReferEmployeeIn InjuryReferEmployeeInObj = new ();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    InjuryReferEmployeeInObj = JsonConvert.DeserializeObject<InjuryReferEmployeeIn>(json.ToString());
                }
                InjuryReferEmployeeListObj = await ExaminationServiceClient.InjuryReferEmployeeList(InjuryReferEmployeeInObj);
                commonDataOutObj.StatusCode = InjuryReferEmployeeListObj.StatusCode;
                commonDataOutObj.StatusMessage = InjuryReferEmployeeListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InjuryReferEmployeeListObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Detail-level variant of the injury referral lookup. The body must match
        /// InjuryReferEmployeeDetailIn, and a body that does not parse throws before the service
        /// call and is only logged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InjuryReferEmployeeDetailList()
        {
            CommonDataOut commonDataOutObj = new ();
            InjuryReferEmployeeDetailList InjuryReferEmployeeDetailListObj = new ();
            InjuryReferEmployeeDetailIn InjuryReferEmployeeDetailInObj = new ();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    InjuryReferEmployeeDetailInObj = JsonConvert.DeserializeObject<InjuryReferEmployeeDetailIn>(json.ToString());
                }
                InjuryReferEmployeeDetailListObj = await ExaminationServiceClient.InjuryReferEmployeeDetailList(InjuryReferEmployeeDetailInObj);
                commonDataOutObj.StatusCode = InjuryReferEmployeeDetailListObj.StatusCode;
                commonDataOutObj.StatusMessage = InjuryReferEmployeeDetailListObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(InjuryReferEmployeeDetailListObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary> Delete Examination Record</summary>
        [HttpDelete]
        public async Task<CommonDataOut> DeleteExaminationRecord()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                Dictionary<string, object> jsonObj;
                // Although this action is mapped to HTTP DELETE, it still reads a JSON body, so
                // clients must send one with the request.
                using (StreamReader sr = new(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    
                }
                // SourceId is read with Convert.ToInt64, so a JSON null here becomes 0 and is
                // still passed on to DeleteExaminationRecord.
                long sourceId = Convert.ToInt64(jsonObj["SourceId"]);

                response = await ExaminationDbClient.DeleteExaminationRecord(sourceId);
                // Any positive value from the delete call counts as success and is returned in
                // Data. Zero or a negative value yields StatusCode 0 with "No record found!!!",
                // and that number is still encoded into Data.
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>  Get Exposure Hazard Organization Master List</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExposureHazardOrganizationMasterList()
        {
            // Reads a single organisation id from a flat JSON object and returns the exposure
            // hazard entries that ExaminationDbClient lists for it.
            CommonDataOut commonDataOutObj = new();
            try
            {
                List<ExposureOrganizationMaster> exposureOrganizationMasterList;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new System.IO.StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                   
                }
                // The key is "orgId" with a lower-case o. Because the dictionary keys are
                // case-sensitive, a body that sends "OrgId", as the complaint endpoints expect,
                // fails with KeyNotFoundException.
                int orgId = Convert.ToInt32(jsonObj["orgId"]);
                exposureOrganizationMasterList = await ExaminationDbClient.GetExposureHazardOrganizationMasterList(orgId);
                // An empty master list is reported as StatusCode 0, and Data then holds the
                // encoded "[]".
                if (exposureOrganizationMasterList.Count > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exposureOrganizationMasterList));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exposureOrganizationMasterList));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Create Area Exposure Master</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateAreaExposureMaster()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                List<ExaminationArea> examinationAreaList;
                using (StreamReader sr = new(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    // The body must be a JSON array of ExaminationArea objects. A single object in
                    // place of an array makes Newtonsoft throw, which ends in "Please try again".
                    examinationAreaList = JsonConvert.DeserializeObject<List<ExaminationArea>>(json);
                }

                response = await ExaminationDbClient.CreateAreaExposureMaster(examinationAreaList);
                // Success is judged only by a positive return from CreateAreaExposureMaster, and
                // that value is echoed back in Data on both branches.
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    // The failure message reads "No record found!!!" even though this is a create
                    // call, so clients telling outcomes apart should rely on StatusCode rather
                    // than the text.
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Get Area Exposure Hazard List</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAreaExposureHazardList()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                List<ExaminationArea> examinationAreas;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    
                }
                // orgId, ExposureId and AreaType must all be present with exactly this casing. A
                // value such as 3.0 or "3" is accepted and converted to 3, while a missing key
                // ends in the catch.
                int orgId = Convert.ToInt32(jsonObj["orgId"]);
                int exposureId = Convert.ToInt32(jsonObj["ExposureId"]);
                int areaType = Convert.ToInt32(jsonObj["AreaType"]);
                examinationAreas = await ExaminationDbClient.GetAreaExposureHazardList(orgId, exposureId, areaType);
                // Only a non-empty list counts as success. Because the check reads Count, a null
                // result throws and is reported as "Please try again" rather than "No record
                // found!!!".
                if (examinationAreas.Count > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreas));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreas));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }


        /// <summary> Create Complaint Master</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateComplaintMaster()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                Complaint ComplaintObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    ComplaintObj = JsonConvert.DeserializeObject<Complaint>(json);
                }

                // The deserialized Complaint is passed on as is. An empty body gives a null
                // ComplaintObj, and that null still reaches CreateComplaintMaster.
                response = await ExaminationDbClient.CreateComplaintMaster(ComplaintObj);
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Lists complaint master entries for an organisation and level, filtered by the
        /// CurrentAlphabet text. The keys here are "OrgId" and "LevelId" with capital letters,
        /// unlike the exposure endpoints.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetComplaintMasterList()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                List<Complaint> complaintMasterList;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    
                }
                int orgId = Convert.ToInt32(jsonObj["OrgId"]);
                int levelId = Convert.ToInt32(jsonObj["LevelId"]);
                // CurrentAlphabet is read through ToString, so a number like 5 arrives as "5",
                // while a JSON null throws and ends as "Please try again".
                string alphabet = jsonObj["CurrentAlphabet"].ToString();

                complaintMasterList = await ExaminationDbClient.GetComplaintMasterList(orgId, levelId, alphabet);
                // An empty result gives StatusCode 0 with "No record found!!!" and the encoded
                // "[]" in Data.
                if (complaintMasterList.Count > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(complaintMasterList));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(complaintMasterList));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }


        /// <summary> Remove Complaint</summary>
        [HttpPost]
        public async Task<CommonDataOut> RemoveComplaint()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                }

                // Id and OrgId are both required. Id is read as a 64-bit value and OrgId as a
                // 32-bit one, so an OrgId above 2147483647 overflows and ends in the catch.
                long id = Convert.ToInt64(jsonObj["Id"]);
                int orgId = Convert.ToInt32(jsonObj["OrgId"]);

                response = await ExaminationDbClient.RemoveComplaint(id, orgId);
                // A positive return from RemoveComplaint means success. A result of 0 gives
                // StatusCode 0, with the encoded 0 in Data.
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Create Complaint</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateComplaint()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                Complaint ComplaintObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    ComplaintObj = JsonConvert.DeserializeObject<Complaint>(json);
                }

                // Has the same shape as CreateComplaintMaster but calls CreateComplaint. Both
                // share the Complaint type, so the body layout for each comes from that class.
                response = await ExaminationDbClient.CreateComplaint(ComplaintObj);
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Get Complaint List</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetComplaintList()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                // Complaints starts as null and holds a single Complaint, not a list; the null
                // check below is the only test of whether anything came back.
                Complaint Complaints = null;
                Complaint ComplaintObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    ComplaintObj = JsonConvert.DeserializeObject<Complaint>(json);
                }

                Complaints = await ExaminationDbClient.GetComplaintList(ComplaintObj);

                // Any non-null object counts as success, even one whose fields are empty. A null
                // result is encoded as the JSON literal null with StatusCode 0.
                if (Complaints != null)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Complaints));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Complaints));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Create Popup Alert</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePopupAlert()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                PopupAlert popupAlertObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    popupAlertObj = JsonConvert.DeserializeObject<PopupAlert>(json);
                }

                // The alert built from the body is stored through CreatePopupAlert. A positive
                // return is treated as success and is echoed back in Data.
                response = await ExaminationDbClient.CreatePopupAlert(popupAlertObj);
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Get Popup Alert</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPopupAlert()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                PopupAlert popupAlertObj;
                PopupAlert popupAlertObjLst;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    popupAlertObj = JsonConvert.DeserializeObject<PopupAlert>(json);
                }

                // The same PopupAlert type serves both as the query sent to GetPopupAlert and as
                // the single object that comes back.
                popupAlertObjLst = await ExaminationDbClient.GetPopupAlert(popupAlertObj);

                // Success depends only on a non-null result; null is returned as the encoded JSON
                // null with StatusCode 0.
                if (popupAlertObjLst != null)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(popupAlertObjLst));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(popupAlertObjLst));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns a date looked up by Id and OrgId. DateTime.MinValue acts as the "nothing found"
        /// value, because a DateTime cannot be null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationPreviousDate()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                // new DateTime() equals DateTime.MinValue, so this starting value already matches
                // the "nothing found" case tested below.
                DateTime response = new DateTime();
                Dictionary<string, object> jsonObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    
                }

                long id = Convert.ToInt64(jsonObj["Id"]);
                int orgId = Convert.ToInt32(jsonObj["OrgId"]);

                response = await ExaminationDbClient.GetExaminationPreviousDate(id, orgId);
                // Any date other than MinValue passes this check. On the failure branch the
                // MinValue itself is still serialized into Data.
                if (response != DateTime.MinValue)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

        /// <summary> Create Other</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateOther()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                long response = 0;
                Other otherObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var json = await sr.ReadToEndAsync();
                    otherObj = JsonConvert.DeserializeObject<Other>(json);
                }

                // Stores an Other record built from the body. As with the other create endpoints,
                // a positive return means success and is echoed in Data, while 0 or less gives
                // StatusCode 0 with the "No record found!!!" message.
                response = await ExaminationDbClient.CreateOther(otherObj);
                if (response > 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response));
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = 0;
                commonDataOutObj.StatusMessage = "Please try again";
            }
            return commonDataOutObj;
        }

    }
}
