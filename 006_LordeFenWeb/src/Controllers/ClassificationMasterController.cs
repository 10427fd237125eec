/*
 * Serves bearer-authenticated POST endpoints to list, fetch, create or update, and delete
 * classification master records. Each action reads the JSON body into a ClassificationMaster,
 * calls ClassificationMasterDB over the injected connection string, and returns a CommonDataOut
 * whose Data is JSON encrypted by Common.EncryptAPIData_unicode. Before a record is made obsolete
 * or deleted, the code checks whether it is still referenced and refuses with a negative code if
 * it is.
 */
using System;
using System.IO;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.ClassificationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.ClassificationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ClassificationMasterController : ControllerBase
    {
        /// <summary>
        /// Injected through dependency injection rather than chosen per organization from the
        /// session or request headers, as CommonBaseController does.
        /// </summary>
        readonly IOptions<ConnectionStrings> _strConnectionString = null;
        private readonly IConfiguration _Configuration = null;

        public ClassificationMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }


        /// <summary>
        /// A new ClassificationMasterDB is created on every access; each action uses it once or
        /// twice.
        /// </summary>
        ClassificationMasterDB ClassificationMatserDB { get { return new ClassificationMasterDB(_strConnectionString); } }
        public CommonFunction CommonFunction { get { return new CommonFunction(_strConnectionString, _Configuration); } }
        [HttpPost]
        public async Task<CommonDataOut> GetClassificationMasterList()
        {
            try
            {
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var ClassificationMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassificationMaster>(inputJson.ToString());
                List<ClassificationMaster> data = await ClassificationMatserDB.GetClassificationMasterList(ClassificationMaster);
                // Only null counts as no data here; an empty list is still encrypted and returned
                // with StatusCode 1. The failure path also returns StatusCode 0, so callers tell
                // no data from failure only by the message.
                return new CommonDataOut { Data = data != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)) : null, StatusCode = data != null ? 1 : 0, StatusMessage = data != null ? "Success" : "No record found!!!" };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetClassificationMaster()
        {
            try
            {
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var ClassificationMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassificationMaster>(inputJson.ToString());
                // Uses only Id and OrgId from the posted object, with OrgId cast to int.
                var data =await ClassificationMatserDB.GetClassificationMaster(ClassificationMaster.Id,(int)ClassificationMaster.OrgId);

                return new CommonDataOut { Data = data != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)) : null, StatusCode = data != null ? 1 : 0, StatusMessage = data != null ? "Success" : "No record found!!!" };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateClassificationMaster()
        {
            try
            {
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var ClassificationMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassificationMaster>(inputJson.ToString());
                bool IsReferred = false;
                // The reference check runs only when an existing record (Id above 0) is being
                // marked obsolete; new records and active updates go straight to the save.
                if (ClassificationMaster.Id > 0 && ClassificationMaster.IsObsolete)
                {
                    IsReferred = await CommonFunction.IsReferedInTransaction(ClassificationMaster.Id, TableEnum.sSafety_tHiraClassificationsMaster, true);
                    if (IsReferred)
                    {
                        // -104 is returned both as the encrypted Data and as StatusCode, and
                        // nothing is saved.
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Record referred cannot be InActive" };
                    }
                }
                var  status = await ClassificationMatserDB.CreateorUpdateClassificationMaster(ClassificationMaster);

                // The tuple's first item becomes both Data and StatusCode and the second becomes
                // the message, both as decided by the database layer.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(status.Item1)), StatusCode = status.Item1,StatusMessage=status.Item2 };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteClassificationMaster()
        {
            try
            {
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var _ClassificationMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassificationMaster>(inputJson.ToString());
                // Deletion uses ClassificationMasterDB.IsReffered, a different check from the
                // CommonFunction.IsReferedInTransaction call used when a record is made obsolete.
                var IsReffered = await ClassificationMatserDB.IsReffered(_ClassificationMaster);
                if(!IsReffered)
                {
                    var status = await ClassificationMatserDB.DeleteClassificationMaster(_ClassificationMaster.Id, (int)_ClassificationMaster.OrgId);
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(status.Item1)), StatusCode = status.Item1,StatusMessage=status.Item2 };
                }
                else
                {
                    // The refusal puts -103 in Data while StatusCode stays 0, so callers must read
                    // Data to tell it apart from a failure.
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                }
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
    }
}
