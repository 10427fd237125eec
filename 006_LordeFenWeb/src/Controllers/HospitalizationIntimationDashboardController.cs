/*
 * Serves POST endpoints for a hospitalization intimation dashboard. Each action reads the raw
 * request body as JSON, deserializes it into an input model, and passes it to a new
 * HospitalizationIntimationDashboardDB query. The result comes back in a CommonDataOut whose Data
 * is the serialized result encrypted with Common.EncryptAPIData_unicode. StatusCode 1 means data
 * was returned, and 0 covers both empty results and caught exceptions, which are logged through
 * Serilog. The constructor sets the organization id and the IsSendByAPI flag from the session
 * profile when one exists, and otherwise from the OrgId request header.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.Support.AccommodationDA;
using LordeFen.Infrastructure.Business.Support.ClaimIntimationDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc.Rendering;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a Bearer token, and its path is built from the version segment, the
    /// controller name and the action method name. The DecryptAPIRequest attribute applies to all
    /// actions here.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HospitalizationIntimationDashboardController : ControllerBase
    {
        // Connection string options handed to every DB, connection and helper object that the
        // properties below construct.
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment env;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public readonly string StorageConnection;
        public readonly string DocumentPath;
        public int cOrgId { get; set; }
        public bool IsSendByAPI { get; set; }

        private readonly IOptions<AppSettings> appSettingsProperties;
        public HospitalizationIntimationDashboardController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            env = webHostEnvironment;
            _context = context;
            _Configuration = Configuration;
            // Both settings are read from configuration once, when the controller is constructed,
            // and are null if the keys are absent.
            StorageConnection = _Configuration["appSettings:StorageConnection"];
            DocumentPath = _Configuration["appSettings:DocumentPath"];
            // A non-null session profile marks the call as coming from a logged-in session, so the
            // organization comes from the profile. Without a profile the call is treated as an API
            // call, and the id comes from the header.
            if (SecuritySession.UserProfile != null)
            {
                IsSendByAPI = false;
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            else
            {
                IsSendByAPI = true;
                // StringValues.ToString() gives an empty string when the OrgId header is missing.
                // Convert.ToInt32 then throws a FormatException, as it does for non-numeric text,
                // so construction fails before any action runs.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
            }

        }

        // Builds a new DB object on every access, so each action call works with its own instance,
        // and no query state is shared between calls.
        public HospitalizationIntimationDashboardDB hospitalizationIntimationDashboardDB
        {
            get { return new HospitalizationIntimationDashboardDB(_strConnectionString, _Configuration); }
        }
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        // Creates a separate controller instance that reuses this controller's environment,
        // connection options, context accessor and configuration.
        public CommonDocumentUploadController _CommonUploadObj
        {
            get { return new CommonDocumentUploadController(env, _strConnectionString, _context, _Configuration); }
        }
        private Helper helperObj
        {
            get { return new Helper(_strConnectionString); }
        }









        #region API Method
        // Returns the dashboard search list. A nonempty list is encrypted JSON with status 1, for
        // example three rows give StatusCode 1 and "Success". An empty list gives Data null,
        // StatusCode 0 and "No record found!!!".
        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {
            CommonDataOut DO;
            HospitalizationIntimationDashboard Ins = new HospitalizationIntimationDashboard();
            try
            {
                string data;
                // The body is read as plain text and deserialized with Newtonsoft instead of
                // relying on model binding. Disposing the reader also disposes the request body
                // stream, which is not read again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    Ins = JsonConvert.DeserializeObject<HospitalizationIntimationDashboard>(data);
                }

                // The Count checks below assume the query returns a non-null list. A null result
                // would throw here and end in the generic failure response.
                var outData = await hospitalizationIntimationDashboardDB.HospitalizationIntimationDashboardListGet(Ins);
                DO = new CommonDataOut
                {
                    Data = outData.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)) : null,
                    StatusCode = outData.Count > 0 ? 1 : 0,
                    StatusMessage = outData.Count > 0 ? "Success" : "No record found!!!"
                };
                return DO;
            }
            catch (Exception ex)
            {
                // Read, deserialization and query errors all land here, are logged with their
                // message, and fall through to the generic failure response.
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the success and empty paths return inside
            // the try block.
            return DO = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        // Takes no input from the body. It loads the business drop-down items through
        // CommonFunction and reshapes them into Id/Title pairs before encryption.
        [HttpPost]

        public async Task<CommonDataOut> LoadDropDownsBussiness()
        {
            try
            {
                var BussinessList = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var outData = await new Pages.Pages.Common.CommonFunction(_strConnectionString, _Configuration).LoadDropDownsBussiness();

                // Each item's Value becomes Id and Text becomes Title, keeping the source order.
                // For example, an item with Value "5" and Text "Retail" becomes Id "5", Title
                // "Retail".
                foreach (var itm in outData)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = itm.Value;
                    obj.Title = itm.Text;
                    BussinessList.Add(obj);
                }

                // An empty source list gives Data null, StatusCode 0 and "No record found!!!".
                // Otherwise the pairs are sent as encrypted JSON with status 1.
                return new CommonDataOut
                {
                    Data = BussinessList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(BussinessList)) : null,
                    StatusCode = BussinessList.Count > 0 ? 1 : 0,
                    StatusMessage = BussinessList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        // Returns the doctor hospitalization list for the dashboard. A true result from
        // Common.CheckDsIsNull is treated as having data, and the whole result is serialized and
        // encrypted.
        [HttpPost]
        public async System.Threading.Tasks.Task<CommonDataOut> GetDoctorHospitalizationListFOrDashboard()
        {
            try
            {
                HospitalizationIntimationDashboard Input = new HospitalizationIntimationDashboard();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    Input = JsonConvert.DeserializeObject<HospitalizationIntimationDashboard>(data.ToString());
                }
                var outData = await hospitalizationIntimationDashboardDB.GetDoctorHospitalizationListForDashboard(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };

                }
                // When CheckDsIsNull returns false, this action reports "No record found!!!"
                // explicitly. The review actions below instead fall through to "Please try again"
                // in that case.
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Returns the hospitalization review log for a HospitalizationReview input. This action
        // and the five after it share one shape and differ only in the DB method they call.
        [HttpPost]
        public async Task<CommonDataOut> DashboardDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                var outData = await hospitalizationIntimationDashboardDB.hospitalizationReviewLogGet(Input);
                // Only a true check returns data. A false check leaves the try block without
                // returning, so an empty result and an exception both produce StatusCode 0 with
                // "Please try again".
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }
        // Same flow as DashboardDetailsGetAll, but it queries the closed ticket review log.
        [HttpPost]
        public async Task<CommonDataOut> DashboardClosedticketDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                // The input model is passed unchanged, so any filtering by ticket state comes from
                // the DB method chosen, not from this controller.
                var outData = await hospitalizationIntimationDashboardDB.hospitalizationClosedticketDetailsReviewLogGet(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        // Same flow, using the query for new and open tickets together.
        [HttpPost]
        public async Task<CommonDataOut> DashboardNewandOpenticketDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                var outData = await hospitalizationIntimationDashboardDB.hospitalizationOpenandNewticketDetailsReviewLogGet(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        // Same flow, limited to the new ticket review log query.
        [HttpPost]
        public async Task<CommonDataOut> DashboardNewticketDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                var outData = await hospitalizationIntimationDashboardDB.hospitalizationNewticketDetailsReviewLogGet(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        // Same flow, using the doctor ticket review log query.
        [HttpPost]
        public async Task<CommonDataOut> DashboardDoctorticketDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                var outData = await hospitalizationIntimationDashboardDB.hospitalizationDoctorticketDetailsReviewLogGet(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        // Same flow, using the unattended ticket log query. Like the other review actions, an
        // empty result is reported as "Please try again" rather than as no records.
        [HttpPost]
        public async Task<CommonDataOut> UnattendedticketDetailsGetAll()
        {
            try
            {
                HospitalizationReview Input = new HospitalizationReview();
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();

                    Input = JsonConvert.DeserializeObject<HospitalizationReview>(data.ToString());


                }

                var outData = await hospitalizationIntimationDashboardDB.hospitalizationUnattendedticketLogGet(Input);
                if (Common.CheckDsIsNull(outData))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outData)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }

            }

            catch (Exception ex)
            {
                // Logs the exception with its message. The caller gets only the generic status 0
                // response, with no error detail.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        #endregion


    }
}
