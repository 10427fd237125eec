/*
 * Exposes recipe master list, detail, save and delete, plus a food group lookup, as authenticated
 * POST endpoints. Each action reads the raw request body as a JSON RecipeMaster and hands it, or
 * its Id, OrgId and StoreLocationId, to a RecipeMasterDB built fresh from the injected connection
 * string. The outcome is wrapped in CommonDataOut, with Data encrypted as JSON. Exceptions are
 * logged, and most actions then answer with status 0 and a fixed failure message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RecipeMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        /// <summary>
        /// Only the connection string options are injected and kept as given, with no
        /// per-organisation selection.
        /// </summary>
        public RecipeMasterController(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new RecipeMasterDB is created on every read of this property, so no database object is
        /// shared between calls.
        /// </summary>
        private RecipeMasterDB RecipeMasterDBObj => new RecipeMasterDB(_strConnectionString);

        [HttpPost()]
        public async Task<CommonDataOut> GetRecipeMasterList()
        {
            var commonDataOutObj = new CommonDataOut();
            var recipeMasterList = new List<RecipeMaster>();
            try
            {
                var jsonStr = "";
                var recipeMasterObj = new RecipeMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                // Whatever the body holds is passed on as the filter object without checks; an
                // empty body deserializes to null.
                recipeMasterObj = JsonConvert.DeserializeObject<RecipeMaster>(jsonStr.ToString());
                recipeMasterList = await RecipeMasterDBObj.GetRecipeMasterList(recipeMasterObj);
                // Only a null list gives status 0 and No record found!!!; an empty list still
                // counts as Success and Data holds the encrypted text [].
                return commonDataOutObj = new CommonDataOut { Data = recipeMasterList != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(recipeMasterList)) : null, StatusCode = recipeMasterList != null ? 1 : 0, StatusMessage = recipeMasterList != null ? "Success" : "No record found!!!" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The failure message is fixed text; the exception details stay in the log.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };

        }

        [HttpPost()]
        public async Task<CommonDataOut> GetRecipeMasterDetail()
        {
            var commonDataOutObj = new CommonDataOut();
            try
            {
                var jsonStr = "";
                var recipeMasterObj = new RecipeMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                // An empty body makes recipeMasterObj null, so reading its Id below throws and the
                // catch returns the failure message; only Id, OrgId and StoreLocationId are passed
                // on, with OrgId cast to int.
                recipeMasterObj = JsonConvert.DeserializeObject<RecipeMaster>(jsonStr.ToString());
                recipeMasterObj = await RecipeMasterDBObj.GetRecipeMasterDetail(recipeMasterObj.Id, (int)recipeMasterObj.OrgId, recipeMasterObj.StoreLocationId);
                // The returned object replaces the request object, and a null result gives status
                // 0 with No record found!!!.
                return commonDataOutObj = new CommonDataOut { Data = recipeMasterObj != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(recipeMasterObj)) : null, StatusCode = recipeMasterObj != null ? 1 : 0, StatusMessage = recipeMasterObj != null ? "Success" : "No record found!!!" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };

        }


        [HttpPost()]
        public async Task<CommonDataOut> CreateorUpdateRecipeMaster()
        {
            var commonDataOutObj = new CommonDataOut();
            try
            {
                var jsonStr = "";
                var recipeMasterObj = new RecipeMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                recipeMasterObj = JsonConvert.DeserializeObject<RecipeMaster>(jsonStr.ToString());
                // The save returns a status code and message pair that becomes the response as is;
                // nothing is put in Data.
                var combinedResult = await RecipeMasterDBObj.CreateorUpdateRecipeMaster(recipeMasterObj);
                return commonDataOutObj = new CommonDataOut { StatusCode = combinedResult.Item1, StatusMessage = combinedResult.Item2 };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        [HttpPost()]
        public async Task<CommonDataOut> DeleteRecipeMaster()
        {
            var commonDataOutObj = new CommonDataOut();
            try
            {
                var jsonStr = "";
                var recipeMasterObj = new RecipeMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                recipeMasterObj = JsonConvert.DeserializeObject<RecipeMaster>(jsonStr.ToString());
                var combinedResult = await RecipeMasterDBObj.DeleteRecipeMaster(recipeMasterObj.Id, (int)recipeMasterObj.OrgId, recipeMasterObj.StoreLocationId);
                // Data carries the encrypted JSON of the same status code that StatusCode holds,
                // so a client can read the result either way.
                return commonDataOutObj = new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(combinedResult.Item1)), StatusCode = combinedResult.Item1, StatusMessage = combinedResult.Item2 };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        [HttpPost()]
        public async Task<CommonDataOut> GetFoodGroupList()
        {
            var commonDataOutObj = new CommonDataOut();
            var jsonStr = "";
            List<CommonIDTitle<string, string>> foodGroupList;
            try
            {
                var recipeMasterObj = new RecipeMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                recipeMasterObj = JsonConvert.DeserializeObject<RecipeMaster>(jsonStr.ToString());
                foodGroupList = await RecipeMasterDBObj.GetFoodGroupList(recipeMasterObj);
                // Status depends on Count, so a null list throws here and falls to the catch; an
                // empty list gives status 0 and null Data.
                return commonDataOutObj = new CommonDataOut { Data = foodGroupList.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(foodGroupList)) : null, StatusCode = foodGroupList.Count > 0 ? 1 : 0, StatusMessage = foodGroupList.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Unlike the other actions, failure returns the blank CommonDataOut made at the start,
            // carrying no failure message and only that type's default values.
            return commonDataOutObj;
        }
    }
}
