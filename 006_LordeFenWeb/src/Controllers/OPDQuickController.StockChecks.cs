/*
 * Serves a set of POST actions that each read the raw JSON request body, turn it into a number, a
 * list of ids or an entity, make one awaited call on one of the data-access fields _OPDQuickDB,
 * _FitnessCertificateDB, _ExaminationDB or _TestRequetDB, and return the result in a CommonDataOut
 * envelope. On success the envelope carries StatusCode 1, "Success", and the result serialized to
 * JSON and passed through Common.EncryptAPIData_unicode. On any exception the error is logged with
 * Serilog and the envelope carries StatusCode 0, "Please try again" and no Data, so callers must
 * read StatusCode rather than the HTTP status. A few actions also take organisation, store
 * location or user ids from SecuritySession.UserProfile instead of the body.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.Web;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using System.Security.Claims;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.DataProtection.KeyManagement.Internal;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        #region MethodSwaps
        /// <summary>
        /// Reads "drpFrequency" from a flat string-to-string JSON object and returns whatever
        /// GetFrequencyQty yields for that id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyQty()
        {
            // Created before the try block so the catch can fill in the failure fields on the same
            // object; Data is left unset when an exception occurs.
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per action, and the async read keeps to the server's asynchronous I/O.
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    // A body of "null" yields a null dictionary, and the lookup below then throws
                    // NullReferenceException; a missing key throws KeyNotFoundException. Both end
                    // in the catch with StatusCode 0.
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                // Convert.ToInt32 returns 0 for a null value, so {"drpFrequency": null} queries id
                // 0; "12" gives 12, while "12.5" or "" throws FormatException and fails the
                // request.
                var frequencyId = Convert.ToInt32(data["drpFrequency"]);
                var FrequencyQty = await _OPDQuickDB.GetFrequencyQty(frequencyId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                // The result is serialized to a JSON string first, and that string is what gets
                // passed through the encryption helper into Data.
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FrequencyQty));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Sends a stock item id plus a numeric "Total" to GetFrequencyQtyTot and returns its
        /// result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyQtyTot()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                var stockItemId = Convert.ToInt32(data["StockItemId"]);
                // float.Parse uses the current culture and, unlike Convert.ToInt32, throws on
                // null, so {"Total": null} fails with StatusCode 0 while "2.5" parses to 2.5 under
                // a culture whose decimal separator is a dot.
                var Total = float.Parse(data["Total"]);
                var TotalQty = await _OPDQuickDB.GetFrequencyQtyTot(stockItemId, Total);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TotalQty));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Stores a fitness certificate sent as JSON and returns the value that
        /// CreateFitnessCertificate gives back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateFitnessCertificate()
        {
            var statusData = new CommonDataOut();
            // This instance is replaced by the deserialized one; if the body is "null", data
            // becomes null and the first assignment below throws into the catch.
            FitnessCertificate data = new FitnessCertificate();
            try
            {

                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<FitnessCertificate>(req);
                }
                // The four ids are set after deserialization, so any OrgId, StoreLocationId or
                // user ids in the body are overwritten with the session's values; moving these
                // lines above the read would let the body replace them.
                data.OrgId = SecuritySession.UserProfile.OrgId;
                data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                data.CreatedUserId = SecuritySession.UserProfile.UserId;
                // Both created and updated user id are set to the same session user on creation.
                data.UpdatedUserId = SecuritySession.UserProfile.UserId;
                var FitnessCertificateId = await _FitnessCertificateDB.CreateFitnessCertificate(data);


                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FitnessCertificateId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Passes the same StockItemId/Total pair as GetFrequencyQtyTot to CheckBothQty and returns
        /// its result unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckBothQty()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                // Both fields must be present; a missing "Total" throws KeyNotFoundException
                // before the data-access call is made.
                var stockItemId = Convert.ToInt32(data["StockItemId"]);
                var Total = float.Parse(data["Total"]);
                var check = await _OPDQuickDB.CheckBothQty(stockItemId, Total);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(check));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Returns the flag data for a single stock item id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItem()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                // The empty-string check matters because Convert.ToInt32("") throws
                // FormatException, whereas null already converts to 0; with this guard both
                // {"StockItemId": ""} and {"StockItemId": null} query id 0 instead of failing.
                var stockItemId = String.IsNullOrEmpty(data["StockItemId"]) ? 0 : Convert.ToInt32(data["StockItemId"]);
                var FlagForStockItem = await _OPDQuickDB.GetFlagForStockItem(stockItemId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FlagForStockItem));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Returns the flag data for one stock item sub-group id; unlike GetFlagForStockItem there
        /// is no empty-string guard, so "" fails with StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItemSubGroup()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                var SubGroupId = Convert.ToInt32(data["SubGroupId"]);
                var FlagForStockItemSubGroup = await _OPDQuickDB.GetFlagForStockItemSubGroup(SubGroupId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FlagForStockItemSubGroup));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Accepts several stock item ids as one comma-separated string and returns the flag data
        /// for all of them in one call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItemList()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                // "3,7,12" becomes [3, 7, 12]; int.Parse accepts surrounding spaces, so "3, 7"
                // also works, but an empty string, a trailing comma or "3,,7" yields an empty
                // piece that throws FormatException and the whole request fails.
                var stockItemId = data["lstStockItemId"].Split(',').Select(int.Parse).ToList();
                var FlagForStockItemList = await _OPDQuickDB.GetFlagForStockItemList(stockItemId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FlagForStockItemList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Same comma-separated parsing as GetFlagForStockItemList, applied to sub-group ids under
        /// the "lstSubGroupId" key.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlagForStockItemSubGroupList()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                // Duplicate ids are kept as they are; "4,4" passes a two-element list to the
                // data-access method.
                var SubGroupId = data["lstSubGroupId"].Split(',').Select(int.Parse).ToList();
                var FlagForStockItemSubGroupList = await _OPDQuickDB.GetFlagForStockItemSubGroupList(SubGroupId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FlagForStockItemSubGroupList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Looks up test parameters for a test id, scoped to the organisation of the current
        /// session.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterByTestId()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                var testId = Convert.ToInt32(data["TestId"]);
                // The organisation comes from the session, not the body, so a client cannot select
                // another organisation's test parameters through this action.
                var OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                var TestOrganization = await _ExaminationDB.GetTestParameterByTestId(testId, OrgId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TestOrganization));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Returns the flag data for one cause id read from "CauseId".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CauseFlagsGet()
        {
            var statusData = new CommonDataOut();
            try
            {
                Dictionary<string, string> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                }
                var CauseId = Convert.ToInt32(data["CauseId"]);
                var CauseFlags = await _OPDQuickDB.CauseFlagsGet(CauseId);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CauseFlags));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;

        }

        /// <summary>
        /// Deserializes a full TestRequest from the body and lists test request masters through
        /// _TestRequetDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestRequestMasterList()
        {
            var statusData = new CommonDataOut();
            try
            {
                TestRequest data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<TestRequest>(req);
                }
                // CurrentAlphabet is read from the request object and also passed as its own
                // argument; a "null" body makes data null, and this line then throws into the
                // catch.
                var currentAlphabet = data.CurrentAlphabet;
                var TestRequestData = await _TestRequetDB.GetTestRequestMasterList(data, currentAlphabet);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TestRequestData));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;

        }


        #endregion
        /// <summary>
        /// Sends the whole OPDQuick object from the body to EmployeeCodeChanged and returns the
        /// employee data it produces.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {
            var statusData = new CommonDataOut();
            try
            {
                OPDQuick data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<OPDQuick>(req);
                }
                var EmployeeData = await _OPDQuickDB.EmployeeCodeChanged(data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeData));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Sends the deserialized OPDQuick object to GetDependent and returns its result; no fields
        /// are read or checked here, so all validation rests with the data-access method.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDependent()
        {
            var statusData = new CommonDataOut();
            try
            {
                OPDQuick data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<OPDQuick>(req);
                }
                var DependentData = await _OPDQuickDB.GetDependent(data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DependentData));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Passes the employeeSearch member alongside the OPDQuick object that contains it, so both
        /// arguments refer to data from the same request.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AssignExaminationSession()
        {
            var statusData = new CommonDataOut();
            try
            {
                OPDQuick data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<OPDQuick>(req);
                }
                // A "null" body makes data null and data.employeeSearch throws before the call; an
                // object without employeeSearch passes its default value.
                var dataVisit = await _OPDQuickDB.AssignExaminationSession(data.employeeSearch, data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataVisit));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Forwards the OPDQuick body to btnDependentClicked and returns the result as Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> btnDependentClicked()
        {
            var statusData = new CommonDataOut();
            try
            {
                OPDQuick data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<OPDQuick>(req);
                }
                var dataVisit = await _OPDQuickDB.btnDependentClicked(data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataVisit));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }

        /// <summary>
        /// Stores a PopupAlert through _ExaminationDB.CreatePrompt and returns the long value it
        /// gives back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePrompt()
        {
            var statusData = new CommonDataOut();
            try
            {
                // Starts at 0, but on failure the variable is never serialized, so clients see no
                // Data rather than 0.
                long examinationId = 0;

                PopupAlert data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<PopupAlert>(req);
                }
                examinationId = (await _ExaminationDB.CreatePrompt(data));
                // Here the envelope is replaced with a new object instead of setting fields; if
                // CreatePrompt throws, this line is skipped and the catch marks the original
                // object as failed, so the outcome matches the other actions.
                statusData = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationId)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;


        }
        /// <summary>
        /// Passes an Examination object from the body to NextPreviousExaminationEnable and returns
        /// the result, held in a variable named pages, as Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> NextPreviousExaminationEnable()
        {
            var statusData = new CommonDataOut();
            try
            {
                Examination data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    data = JsonConvert.DeserializeObject<Examination>(req);
                }
                var pages = await _OPDQuickDB.NextPreviousExaminationEnable(data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pages));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
        /// <summary>
        /// Takes a JSON array of Prescription objects and returns what BindPrescriptionGride builds
        /// from it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPrescriptionGride()
        {
            var statusData = new CommonDataOut();
            try
            {
                List<Prescription> data;
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var req = await sr.ReadToEndAsync();
                    // "[]" deserializes to an empty list and "null" to a null list; both are
                    // handed to the data-access method as they are, with no check here.
                    data = JsonConvert.DeserializeObject<List<Prescription>>(req);
                }
                var PrescriptionData = await _OPDQuickDB.BindPrescriptionGride(data);

                statusData.StatusCode = 1;
                statusData.StatusMessage = "Success";
                // The returned data is serialized whole, so its shape in the response is whatever
                // BindPrescriptionGride returns.
                statusData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PrescriptionData));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                statusData.StatusCode = 0;
                statusData.StatusMessage = "Please try again";
            }
            return statusData;
        }
    }
}
