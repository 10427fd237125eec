/*
 * Serves one POST action that returns per-row employee examination analysis counts for the
 * caller's organisation. The constructor picks the connection string from the OrgId request header
 * or the session profile, and every read of _examinationDB builds a data-access object on that
 * string. The action reads a JSON filter from the raw body and overwrites its location,
 * organisation and freeze settings from the session and user configuration. It then normalises the
 * date range and calls GetEmployeeAnalysisCount and EmployeeAnalysisNotGet to add not-started
 * counts. The final list is serialised, encrypted and wrapped in CommonDataOut, and any exception
 * is logged and turned into a generic retry message.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
using System.Collections.Generic;
using LordeFen.SessionHelper;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// This Controller is used for Manage Employee Analysis Activity
    /// Input      : "No Input mapping required"
    /// Outputs    : "No Output mapping required"
    /// </summary> 
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(new object[] { 2, 4, 5 })]
    public class EmployeeAnalysisController : ControllerBase
    {
        #region --> CONTRUCTOR
        // Chooses the organisation for the connection string: the OrgId header is used only when
        // it is non-empty and there is no session profile, otherwise the session profile's OrgId
        // is used. A non-numeric header makes int.Parse throw, and an empty header with no session
        // profile dereferences a null profile, so construction throws in both cases.
        public EmployeeAnalysisController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

            this.options = options;
        }


        // Resolved once in the constructor from the chosen OrgId and shared by every ExaminationDB
        // created through the property below.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// <property>
        /// Property reference for ExaminationDB 
        /// </summary>
        public ExaminationDB _examinationDB
        {
            get
            {
                // A new ExaminationDB is constructed on each read, so each call in
                // LoadSearchData's loop works with a separate instance.
                return new ExaminationDB(strConnectionString, options);
            }
        }
        /// <summary>
        /// <method>
        /// this method give you employee list for refresh data
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSearchData()
        {
            try
            {
                
                String data;
                Examination ExamiantionData=new Examination();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    data = body;
                    // If the body is the JSON literal null, deserialisation yields null and the
                    // next assignment throws, which ends in the generic failure response.
                    ExamiantionData = JsonConvert.DeserializeObject<Examination>(data.ToString());
                }
                // Convert.ToBoolean turns a null configuration value into false and throws on text
                // other than true or false, which is caught below.
                ExamiantionData.IsFreez = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsFreezeEmployeeList"));
                // The session's store location is copied into EmployeeStoreLocationId only when
                // sub-location filtering is enabled; otherwise the value sent in the body is kept.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExamiantionData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                }
                // A FromDate left at the default DateTime value is replaced by the fixed fallback
                // date; any other value is formatted as yyyy-MM-dd and parsed back, which drops
                // the time part, so a value carrying 14:30 becomes midnight of the same day. The
                // result goes into the separate Fromdate property, and Todate is built the same
                // way.
                ExamiantionData.Fromdate = ((ExamiantionData.FromDate == (Convert.ToDateTime("01/01/0001"))) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime((ExamiantionData.FromDate).ToString("yyyy-MM-dd")));
                ExamiantionData.Todate = ((ExamiantionData.ToDate == (Convert.ToDateTime("01/01/0001"))) ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime((ExamiantionData.ToDate).ToString("yyyy-MM-dd")));
                // Store location, location and organisation always come from the session profile,
                // replacing whatever the body supplied.
                ExamiantionData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ExamiantionData.LocationId=SecuritySession.UserProfile.LocationId;
                ExamiantionData.OrgId = SecuritySession.UserProfile.OrgId;
                List<Examination> EmployeeExaminationList =new List<Examination>();
                var list=await _examinationDB.GetEmployeeAnalysisCount(ExamiantionData);
                if (list!=null)
                {
                    foreach (var item in list)
                    {
                        Examination examination = item;
                        // Called with the same filter and a null list for every row, and only the
                        // first element of the result is read. For example, a row with TotalCount
                        // 40 and a first result with NotStartedCount 5 ends with NotStartedCount 5
                        // and TotalCount 45. An empty returned list makes the index throw, which
                        // falls to the catch.
                        var issuertype = await _examinationDB.EmployeeAnalysisNotGet(ExamiantionData, null);
                        if (issuertype != null)
                        {
                            examination.NotStartedCount = issuertype[0].NotStartedCount;
                            examination.TotalCount = item.TotalCount + issuertype[0].NotStartedCount;
                        }
                        else
                        {
                            // Without a result the row keeps its TotalCount and gets zero
                            // not-started.
                            examination.NotStartedCount =0;
                        }
                        EmployeeExaminationList.Add(examination);
                    }
                  
                }
                if (EmployeeExaminationList.Count>0)
                {
                    
                    // The assembled list is passed back to EmployeeAnalysisNotGet and replaced by
                    // what it returns, so the status below reflects the returned list's count and
                    // not the one just checked.
                    EmployeeExaminationList =await _examinationDB.EmployeeAnalysisNotGet(ExamiantionData, EmployeeExaminationList);
                    return new CommonDataOut()
                    {
                        Data =Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeExaminationList)),
                        StatusCode = (EmployeeExaminationList.Count > 0) ? 1 : 0,
                        StatusMessage = (((int?)EmployeeExaminationList.Count > 0) ? "Success" : "No record found!!!"),
                    };
                }
                else
                {
                    // With no rows the client still receives an encrypted empty JSON array, with
                    // status 0.
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeExaminationList)),
                        StatusCode = 0,
                        StatusMessage ="No record found!!!",
                    };
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; control drops to the fallback response below.
                Log.Error(ex, ex.Message);
            }

            // Reached only after an exception: status 0, a retry message and no Data.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

    }
}
