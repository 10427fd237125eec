/*
 * Exposes create, read, update and delete endpoints for safety sub-classification master records
 * and their recommendations. Each action reads the raw body as JSON into a SubClassificationMaster
 * and calls a new SubClassificationDB built on the injected connection string. It then replies
 * with a CommonDataOut whose Data is the encrypted JSON result. Deactivation and deletion are
 * guarded by reference checks, so records still referenced elsewhere are kept. Exceptions are
 * logged and turned into a status 0 failure reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.SubClassificationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Safety.SubClassificationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    public class SubClassificationMasterController : ControllerBase
    {
        /// <summary>
        /// Used exactly as injected; every data-access and CommonFunction instance in this
        /// controller is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;


        public SubClassificationMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Both properties build a new instance on every access.
        /// </summary>
        private SubClassificationDB SubClassificationMatserDB { get { return new SubClassificationDB(_strConnectionString); } }
        public CommonFunction CommonFunction { get { return new CommonFunction(_strConnectionString, _Configuration); } }

        /// <summary>
        /// Only IsObsolete is read from the body and passed on as the filter. Status follows the
        /// first table's row count: rows give 1 and "Success", no rows give 0, and Data is filled
        /// either way.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetClassificationmasterDropDownList()
        {
            try
            {
                SubClassificationMaster? _SubClassificationMaster;
                string strRequest;
                bool _IsObsolete;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    strRequest = body;
                    _SubClassificationMaster = JsonConvert.DeserializeObject<SubClassificationMaster>(strRequest.ToString());
                }
                _IsObsolete = _SubClassificationMaster.IsObsolete;
                DataSet dsSubClassificationMasterList = await SubClassificationMatserDB.GetClassificationmasterDropDownList(_IsObsolete);
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsSubClassificationMasterList)), StatusCode = dsSubClassificationMasterList.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = dsSubClassificationMasterList.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The whole request object is passed through as the filter. A null list gives status 0 and
        /// no Data, while an empty but non-null list still counts as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSubClassificationMasterList()
        {
            try
            {
                SubClassificationMaster? _SubClassificationMaster;
                string strRequest;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    strRequest = body;
                    _SubClassificationMaster = JsonConvert.DeserializeObject<SubClassificationMaster?>(strRequest.ToString());
                }
                List<SubClassificationMaster>? lstSubClassificationMaster = await SubClassificationMatserDB.GetSubClassificationMasterList(_SubClassificationMaster);
                return new CommonDataOut()
                {
                    Data = lstSubClassificationMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstSubClassificationMaster)) : null,
                    StatusCode = lstSubClassificationMaster != null ? 1 : 0,
                    StatusMessage = lstSubClassificationMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Needs Id and OrgId in the body. OrgId is cast to int for the lookup, and the record
        /// found replaces the request object, so a miss yields status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSubClassificationMaster()
        {
            try
            {
                SubClassificationMaster? _SubClassificationMaster;
                string strRequest;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    strRequest = body;
                    _SubClassificationMaster = JsonConvert.DeserializeObject<SubClassificationMaster>(strRequest.ToString());
                }
                _SubClassificationMaster = await SubClassificationMatserDB.GetSubClassificationMaster(_SubClassificationMaster.Id, (int)_SubClassificationMaster.OrgId);

                return new CommonDataOut()
                {
                    Data = _SubClassificationMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_SubClassificationMaster)) : null,
                    StatusCode = _SubClassificationMaster != null ? 1 : 0,
                    StatusMessage = _SubClassificationMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateSubClassificationMaster()
        {
            try
            {
                SubClassificationMaster SubClassificationMaster;
                string strRequest;
                bool isReferred;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    strRequest = body;
                    SubClassificationMaster = JsonConvert.DeserializeObject<SubClassificationMaster>(strRequest.ToString());
                }

                // The reference check applies only when an existing record (Id > 0) is being
                // marked obsolete; new records and edits that stay active skip it. A referenced
                // record is refused with -104 and nothing is saved.
                isReferred = false;
                if (SubClassificationMaster.Id > 0 && SubClassificationMaster.IsObsolete == true)
                {
                    isReferred = await CommonFunction.IsReferedInTransaction(SubClassificationMaster.Id, TableEnum.sSafety_tHiraSubClassificationsMaster, true);
                }
                if (isReferred)
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Record referred cannot be InActive" };
                }
                else
                {
                    // Item1 is both the id stamped on each recommendation and the reply's
                    // StatusCode. Recommendations are therefore saved only after the master row,
                    // so they can carry its id.
                    Tuple<int, string> CreateResult = await SubClassificationMatserDB.CreateorUpdateSubClassificationMaster(SubClassificationMaster);
                    if (SubClassificationMaster.Recommendation != null && SubClassificationMaster.Recommendation.Count > 0)
                    {
                        List<Recommendation> Recommendations = SubClassificationMaster.Recommendation;
                        foreach (var item in Recommendations)
                        {
                            item.SubClassificationId = CreateResult.Item1;
                        }
                        await SubClassificationMatserDB.CreateorUpdateRecommendations(Recommendations);
                    }
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CreateResult.Item1)), StatusCode = CreateResult.Item1, StatusMessage = CreateResult.Item2 };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Deletes only when IsReffered reports no references. A referenced record gets -103 in
        /// Data but StatusCode 0; otherwise the data layer's tuple supplies both the status and the
        /// message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteSubClassificationMaster()
        {
            try
            {
                SubClassificationMaster? _SubClassificationMaster;
                string strRequest;
                bool isReferred;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    strRequest = body;
                    _SubClassificationMaster = JsonConvert.DeserializeObject<SubClassificationMaster>(strRequest.ToString());
                }
                isReferred = await SubClassificationMatserDB.IsReffered(_SubClassificationMaster);
                if (!isReferred)
                {
                    var Deleteresult = await SubClassificationMatserDB.DeleteSubClassificationMaster(_SubClassificationMaster.Id, (int)_SubClassificationMaster.OrgId);
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Deleteresult.Item1)), StatusCode = Deleteresult.Item1, StatusMessage = Deleteresult.Item2 };
                }
                else
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
