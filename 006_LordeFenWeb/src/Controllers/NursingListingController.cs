/*
 * Exposes bearer-authenticated POST endpoints that search, view and update nursing listings, plus
 * a paged doctor lookup. Each action reads the raw request body as JSON and passes the result to a
 * new ExaminationDB. It wraps what comes back in a CommonDataOut whose Data is the serialized
 * result encrypted by Common.EncryptAPIData_unicode. The database connection is chosen from the
 * OrgId header when the controller is built, so every action uses that organisation's database.
 * Failures are logged and turned into a uniform "Please try again" reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class NursingListingController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSetting;
        public NursingListingController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration)
        {
            this._Configuration = Configuration;
            appSetting = options;
            // The OrgId header must be present and hold an integer, because int.Parse throws
            // otherwise. If it throws, the controller cannot be constructed and no action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        /// <summary>
        /// Builds a new ExaminationDB on each access, bound to the organisation's connection
        /// options and app settings, so no instance is shared between actions or requests.
        /// </summary>
        public ExaminationDB examinationDB
        {
            get { return new ExaminationDB(strConnectionString, appSetting); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSearchNursingListing()
        {
            CommonDataOut common;
            try
            {
                Examination examination;
                // The body is read directly rather than model-bound, and the reader disposes the
                // stream once the text is read. A JSON null body yields a null Examination, which
                // is passed on as is.
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                var _dt = await examinationDB.SearchNursingListing(examination);
                // Status depends only on the first table. At least one row gives 1 and "Success",
                // and zero rows give 0 and "No record found!!!", while Data still carries the
                // encrypted data set. A data set with no tables makes Tables[0] throw and ends in
                // ErrorBlock.
                common = new()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_dt)),
                    StatusCode = _dt.Tables[0].Rows.Count > 0 ? 1 :
                   0,
                    StatusMessage = _dt.Tables[0].Rows.Count > 0 ? "Success" :
                   "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Jumps past the normal return to ErrorBlock, so JSON, database and encryption
                // errors all get the same StatusCode 0 reply with no Data. Callers can tell it
                // from an empty result only by the message.
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }

        [HttpPost]
        public async Task<CommonDataOut> BindDoctors()
        {
            CommonDataOut common;
            try
            {
                Dictionary<string, object> postData;
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    postData = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                }
                // OrgId here comes from the body, apart from the header that picked the
                // connection. Convert.ToInt32 accepts the long or string values Json.NET produces.
                // A missing key throws KeyNotFoundException and non-numeric text throws
                // FormatException, and both land in ErrorBlock. Convert.ToString turns a null code
                // or name into an empty string.
                var OrgId = Convert.ToInt32(postData["OrgId"]);
                var pageindex = Convert.ToInt32(postData["pageindex"]);
                var code = Convert.ToString(postData["code"]);
                var name = Convert.ToString(postData["name"]);

                var _dt = await examinationDB.BindDoctors(pageindex, code, name, OrgId);
                common = new()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_dt)),
                    StatusCode = _dt.Tables[0].Rows.Count > 0 ? 1 :
                   0,
                    StatusMessage = _dt.Tables[0].Rows.Count > 0 ? "Success" :
                   "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }


        [HttpPost]
        public async Task<CommonDataOut> UpdateNursingListing()
        {
            CommonDataOut common;
            try
            {
                Examination examination;
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                // The reply does not use anything the update returns. Data is always the encrypted
                // JSON text 1 with status 1, unless an exception is caught first.
                examinationDB.UpdateNursingListing(examination);

                common = new()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(1)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetSearchNursingListingHistory()
        {
            CommonDataOut common;
            try
            {
                Examination examination;
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                var _dt = await examinationDB.SearchNursingHistory(examination);
                common = new()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_dt)),
                    StatusCode = _dt.Tables[0].Rows.Count > 0 ? 1 :
                   0,
                    StatusMessage = _dt.Tables[0].Rows.Count > 0 ? "Success" :
                   "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetViewNursingList()
        {
            CommonDataOut common;
            try
            {
                Examination examination;
                using (StreamReader sr = new(Request.Body))
                {
                    string jsonData = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(jsonData);
                }
                // Unlike the search actions, status is 1 even when the first table has no rows,
                // and the column list is still filled from the table schema then.
                var _dt = await examinationDB.BindPrescription(examination);
                var _result = new Dictionary<string, dynamic>();
                var _columnnames = new List<string>();


                // Collects the first table's column names in schema order. Only Tables[0] is
                // inspected, though the whole data set goes under "Result".
                foreach (System.Data.DataColumn column in _dt.Tables[0].Columns)
                {
                    _columnnames.Add(column.ColumnName);
                }
                _result.Add("Result", _dt);
                _result.Add("ColumnName", _columnnames);


                common = new()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorBlock;
            }
            return common;
        ErrorBlock:
            common = new() { StatusCode = 0, StatusMessage = "Please try again" };
            return common;
        }
    }
}
