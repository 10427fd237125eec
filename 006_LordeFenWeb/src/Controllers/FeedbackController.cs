/*
 * Accepts an employee feedback submission over a versioned, bearer-authenticated POST route and
 * stores it through FeedbackDB. The constructor picks connection settings from the numeric OrgId
 * request header. Each read of the FeedbackDB property builds a fresh data object on those
 * settings. The action reads the body as JSON and passes it to the data layer. It then decides the
 * response from the row count of the first result table and returns an encrypted copy of the whole
 * DataSet.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using System.Data;

namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class FeedbackController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        private readonly ICache Cache;

        public FeedbackController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration, ICache cache)
        {
            this._Configuration = configuration;
            // int.Parse runs while the controller is being built, so a missing or non-numeric
            // OrgId header throws before any action's try block and never becomes a CommonDataOut.
            this.strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_ = context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }

        public FeedbackDB FeedbackDB
        {
            get
            {
                return new FeedbackDB(this.strConnectionString);
            }
        }

        public Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Pages.Pages.Common.CommonFunction(this.strConnectionString, _Configuration);
            }
        }

        #region Employee Feedback

        [HttpPost]
        public async Task<CommonDataOut> CreateEmployeeFeedback()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                FeedbackRequest _FeedbackRequest;
                // Disposing the reader also disposes Request.Body, so the body is read once here;
                // the text goes to JsonConvert unchanged whatever the variable names suggest.
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var Encryptdata = content;
                    var DecryptData = Encryptdata.ToString();
                    _FeedbackRequest = JsonConvert.DeserializeObject<FeedbackRequest>(DecryptData.ToString());
                }

                DataSet dataSet = await FeedbackDB.CreateEmployeeFeedback(_FeedbackRequest);
                // Zero rows in Tables[0] is treated as feedback already given, which returns
                // status 0 and null Data; one or more rows returns status 1 and the encrypted
                // serialized DataSet.
                return new CommonDataOut
                {
                    Data = dataSet.Tables[0].Rows.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)) : null,
                    StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "Feedback Already Given...!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any exception, including a DataSet with no tables, returns -1, which callers can
                // tell apart from the status 0 of an already given feedback.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }

        #endregion
    }
}
