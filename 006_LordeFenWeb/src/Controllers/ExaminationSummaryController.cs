/*
 * Serves three POST endpoints that return examination counts grouped by location, by employee and
 * by type. Each one reads the raw request body as JSON into an ExaminationSummaryIn and passes it
 * to one ExaminationSummaryService query. It then returns a CommonDataOut: StatusCode and
 * StatusMessage are copied from the service result, and Data holds the whole result serialized and
 * passed through Common.EncryptAPIData_unicode. The database is chosen in the constructor from the
 * signed-in user's OrgId, so each controller instance is bound to one organization. On any
 * exception the error is logged and the CommonDataOut is returned with whatever fields were
 * already set.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;

namespace LordeFen.Web.Controllers
{
   [ApiController]
   [Route("api/v{version:apiVersion}/[controller]/[action]")]
   [ApiVersion("1.0")]
   [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,5,4)]
    public class ExaminationSummaryController : ControllerBase
   {
      /// <summary>
      /// Per-organization connection settings, resolved once in the constructor and shared by every
      /// service this controller creates.
      /// </summary>
      private readonly IOptions<ConnectionStrings> strConnectionString;
      private readonly IConfiguration _Configuration;
      public ExaminationSummaryController(IOptions<ConnectionStrings> _strConnectionString,
           IHttpContextAccessor context, IConfiguration configuration)
      {
         _Configuration = configuration;
         // Built from the session's OrgId rather than from the injected _strConnectionString,
         // which is not kept.
         strConnectionString = Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
      }

      /// <summary>
      /// Expression-bodied, so every access constructs a fresh service and no service state carries
      /// over between calls.
      /// </summary>
      private ExaminationSummaryService SicknessSummaryServiceClient => new ExaminationSummaryService(strConnectionString);

      [HttpPost]
      public async Task<CommonDataOut> GetLocationWiseExaminationCountList()
      {
         CommonDataOut commonDataOutObj = new CommonDataOut();
         ExaminationSummaryList objRes = new ExaminationSummaryList();
         ExaminationSummaryIn inputmodel = new ExaminationSummaryIn();
         try
         {
            string value;
            // Disposing the StreamReader also disposes Request.Body, so the body can be read only
            // once per request.
            using (StreamReader reader = new StreamReader(Request.Body))
            {
               value = await reader.ReadToEndAsync();
               inputmodel = JsonConvert.DeserializeObject<ExaminationSummaryIn>(value.ToString());
            }
            objRes = await SicknessSummaryServiceClient.GetLocationWiseExaminationCountList(inputmodel);
            commonDataOutObj.StatusCode = objRes.StatusCode;
            commonDataOutObj.StatusMessage = objRes.StatusMessage;
            // Data carries the entire result object, including the status fields copied above,
            // serialized to JSON and then encrypted.
            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRes));
         }
         catch (Exception ex)
         {
            // Swallowed after logging: the caller gets an ordinary response, not an HTTP error.
            Log.Error(ex, ex.Message);
         }
         // After a failure before the status copy, StatusCode and StatusMessage keep
         // CommonDataOut's defaults and Data is unset.
         return commonDataOutObj;
      }
      /// <summary>
      /// Same flow as GetLocationWiseExaminationCountList, differing only in the service query it
      /// calls.
      /// </summary>
      [HttpPost]
      public async Task<CommonDataOut> GetEmployeeWiseExaminationCountList()
      {
         CommonDataOut commonDataOutObj = new CommonDataOut();
         ExaminationSummaryList objRes = new ExaminationSummaryList();
         ExaminationSummaryIn inputmodel = new ExaminationSummaryIn();
         try
         {
            string value;
            using (StreamReader reader = new StreamReader(Request.Body))
            {
               value = await reader.ReadToEndAsync();
               inputmodel = JsonConvert.DeserializeObject<ExaminationSummaryIn>(value.ToString());
            }
            objRes = await SicknessSummaryServiceClient.GetEmployeeWiseExaminationCountList(inputmodel);
            commonDataOutObj.StatusCode = objRes.StatusCode;
            commonDataOutObj.StatusMessage = objRes.StatusMessage;
            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRes));
         }
         catch (Exception ex)
         {
            Log.Error(ex, ex.Message);
         }
         return commonDataOutObj;
      }
      /// <summary>
      /// Same flow again; the service method called is GetTypeWiseExaminationCountList.
      /// </summary>
      [HttpPost]
      public async Task<CommonDataOut> GetEmployeeExaminationCountListTypeWise()
      {
         CommonDataOut commonDataOutObj = new CommonDataOut();
         ExaminationSummaryList objRes = new ExaminationSummaryList();
         ExaminationSummaryIn inputmodel = new ExaminationSummaryIn();
         try
         {
            string value;
            using (StreamReader reader = new StreamReader(Request.Body))
            {
               value = await reader.ReadToEndAsync();
               inputmodel = JsonConvert.DeserializeObject<ExaminationSummaryIn>(value.ToString());
            }
            objRes = await SicknessSummaryServiceClient.GetTypeWiseExaminationCountList(inputmodel);
            commonDataOutObj.StatusCode = objRes.StatusCode;
            commonDataOutObj.StatusMessage = objRes.StatusMessage;
            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objRes));
         }
         catch (Exception ex)
         {
            Log.Error(ex, ex.Message);
         }
         return commonDataOutObj;
      }
   }
}
