/*
 * Five actions serve the CRUD screen for CSR benefiter sub-groups: list, get by id, create or
 * update, delete, and load the master dropdown. Every action except the dropdown reads a JSON body
 * into CsrBenefiterOtherSubGroupMaster and stamps the session's org id onto it. It then calls
 * CsrBenefiterOtherSubGroupMasterDB and returns the result encrypted in CommonDataOut.
 * Deactivating or deleting a record is refused when it is still referenced: through
 * CommonFunction.IsReferedInTransaction for deactivation, and through the DB class's IsReffered
 * check for deletion. Exceptions are logged and turned into status 0 with a generic message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;


namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    public class CsrBenefiterOtherSubGroupMasterController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;


        /// <summary>
        /// Unlike controllers that pick a connection per organisation, this one uses the injected
        /// connection strings as they are, and it limits data by org id passed into each DB call.
        /// </summary>
        public CsrBenefiterOtherSubGroupMasterController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        /// <summary>
        /// Each read builds a new DB or CommonFunction object, so calling these properties twice in
        /// one action creates two instances.
        /// </summary>
        private CsrBenefiterOtherSubGroupMasterDB _OtherSubGroupMasterDB { get { return new CsrBenefiterOtherSubGroupMasterDB(_strConnectionString); } }
        public CommonFunction commonFunction { get { return new CommonFunction(_strConnectionString, _Configuration); } }

        /// <summary>
        /// This Function is used to get the List of Benefiter Subgroup list based on search criteria.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOtherSubGroupMasterList()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Get Body Data
                string requestBody, text;
                CsrBenefiterOtherSubGroupMaster requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    text = await sr.ReadToEndAsync();
                    requestBody = text;
                    requestData = JsonConvert.DeserializeObject<CsrBenefiterOtherSubGroupMaster>(requestBody.ToString());
                }
                // The session org id replaces any client-supplied value. The entity holds it as a
                // short, so the id is narrowed by this cast.
                requestData.OrgId = (short)SecuritySession.UserProfile.OrgId;
                var dataOut = await _OtherSubGroupMasterDB.GetOtherSubGroupMasterList(requestData);
                List<CsrBenefiterOtherSubGroupMaster> obj = dataOut;
                // Only a null list counts as no data. An empty list is non-null, so it returns
                // StatusCode 1, "Success" and an encrypted "[]".
                commonDataOut = new CommonDataOut()
                {
                    Data = (obj != null ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)) : null),
                    StatusCode = ((obj != null) ? 1 : 0),
                    StatusMessage = ((obj != null) ? "Success" : "No record found!!!")
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }


        /// <summary>
        /// This Function is used to get the Benefiter Subgroup Master based on Id.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOtherSubGroupMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Get Body Data
                string text;
                CsrBenefiterOtherSubGroupMaster requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    text = requestBody;
                    requestData = JsonConvert.DeserializeObject<CsrBenefiterOtherSubGroupMaster>(text.ToString());
                }
                // Only the Id is taken from the body; the org id comes from the session, so a
                // lookup cannot reach another organisation's row.
                var dataOut = await _OtherSubGroupMasterDB.GetOtherSubGroupMaster(requestData.Id, (int)SecuritySession.UserProfile.OrgId);
                requestData = dataOut;
                // A null result from the DB gives StatusCode 0 and null Data; a found record is
                // serialized and encrypted.
                commonDataOut = new CommonDataOut()
                {
                    Data = ((requestData != null) ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(requestData)) : null),
                    StatusCode = ((requestData != null) ? 1 : 0),
                    StatusMessage = ((requestData != null) ? "Success" : "No record found!!!")
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }


        /// <summary>
        /// This Function is used to create or update the Benefiter Subgroup based on Id.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateOtherSubGroupMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Get Body Data
                string text;
                CsrBenefiterOtherSubGroupMaster OtherSubGroupMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    text = requestBody;
                    OtherSubGroupMaster = JsonConvert.DeserializeObject<CsrBenefiterOtherSubGroupMaster>(text.ToString());
                }

                // The org id must be set before the save, so the record is written under the
                // caller's organisation.
                OtherSubGroupMaster.OrgId = (short)SecuritySession.UserProfile.OrgId;
                var ReferedInTransaction = false;
                // The reference check runs only when an existing record (Id > 0) is being marked
                // obsolete. New records and updates that keep the record active skip it.
                if (OtherSubGroupMaster.Id > 0 && OtherSubGroupMaster.IsObsolete == true)
                {
                    var referenceData = await commonFunction.IsReferedInTransaction(OtherSubGroupMaster.Id, TableEnum.sHrm_tCsrBenefiterSubGroupMaster, true);
                    ReferedInTransaction = referenceData;
                    if (ReferedInTransaction)
                    {
                        // A referenced record is not saved at all. The client receives -104 both
                        // as StatusCode and as encrypted Data, along with the message.
                        return new CommonDataOut()
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = -104,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                    }
                }

                // The DB call decides between insert and update and returns a long. That value is
                // the only outcome sent to the client.
                var dataOut = await _OtherSubGroupMasterDB.CreateorUpdateOtherSubGroupMaster(OtherSubGroupMaster);
                long obj = dataOut;
                // Only Data is filled on success, so StatusCode and StatusMessage keep
                // CommonDataOut's defaults. The caller has to judge the result from the decrypted
                // number.
                commonDataOut = new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj))
                };
            }
            catch (Exception ex)
            {
                // Deserialization failures, a null body object and DB errors all end here with
                // status 0 and no Data.
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }


        /// <summary>
        /// This Function is used to delete the Benefiter Subgroup based on Id.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteOtherSubGroupMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Get Body Data
                string text;
                CsrBenefiterOtherSubGroupMaster OtherSubGroupMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    text = requestBody;
                    OtherSubGroupMaster = JsonConvert.DeserializeObject<CsrBenefiterOtherSubGroupMaster>(text.ToString());
                }

                OtherSubGroupMaster.OrgId = (short)SecuritySession.UserProfile.OrgId;
                // The reference check must come before the delete, so a row still in use is never
                // removed. On a referenced row the delete call is skipped entirely.
                var dataDelOut = await _OtherSubGroupMasterDB.IsReffered(OtherSubGroupMaster);
                var isReffered = dataDelOut;
                if (!isReffered)
                {
                    // The delete is scoped by both Id and session org id. Its int result is
                    // returned encrypted in Data only, with no status fields set.
                    var Outputvalue = await _OtherSubGroupMasterDB.DeleteOtherSubGroupMaster(OtherSubGroupMaster.Id, (int)SecuritySession.UserProfile.OrgId);
                    int isDeleted = Outputvalue;
                    return new CommonDataOut()
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(isDeleted))
                    };
                }
                // A referenced record gives -103 in encrypted Data, StatusCode 0 and the message
                // below.
                commonDataOut = new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                    StatusCode = 0,
                    StatusMessage = "Referral record Cannot be Deleted"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// This Function is used to load the benefiter master drop down.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadOtherMasterDropDown()
        {
            CommonDataOut commonDataOut;
            try
            {
                // This action ignores the request body entirely and lists the dropdown entries
                // from the DB class as they are returned.
                var dataOut = await _OtherSubGroupMasterDB.OtherMasterDropDownList();
                var obj = dataOut;
                commonDataOut = new CommonDataOut()
                {
                    Data = ((obj != null) ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)) : null),
                    StatusCode = ((obj != null) ? 1 : 0),
                    StatusMessage = ((obj != null) ? "Success" : "No record found!!!")
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }
    }
}
