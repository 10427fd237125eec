/*
 * Serves the doctor drop-down list plus search and save for time-slot setup, each through a fresh
 * TimeSlotSetupDB bound to an organisation's connection string. The organisation comes from the
 * OrgId header when there is no session profile, and from the session's UserProfile otherwise.
 * Search and save read the body as a TimeSlotSetup, call the data layer, and return the serialized
 * DataSet through EncryptAPIData_unicode. StatusCode is 1 only when the first table has rows, and
 * 0 otherwise. Responses use the ClinicalInformationBE CommonDataOut chosen by the alias in the
 * usings, and exceptions are logged and mapped to a retry message.
 */
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Common.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using Controller = Microsoft.AspNetCore.Mvc.Controller;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Same Bearer, DecryptAPIRequest and versioned-route attributes as TimeSlotMasterController,
    /// so actions resolve as api/v1/TimeSlotSetup/{action}.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class TimeSlotSetupController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so the constructor can read the OrgId header of the current request.
        /// </summary>
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public TimeSlotSetupController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            this._Configuration = configuration;
            // The header is used only when OrgId is non-empty and no session profile exists; when
            // a profile is present, its OrgId wins even if a header is also sent.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header, which stops construction before any
                // action runs.
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        /// <summary>
        /// A new TimeSlotSetupDB is created on each access to this property.
        /// </summary>
        private TimeSlotSetupDB _timeSlotSetupDB
        { get { return new TimeSlotSetupDB(strConnectionString); } }

        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDownLists()
        {
            CommonDataOut messageInformation = new CommonDataOut();
            try
            {
                List<CommonIDWellnessTitle> list = await _timeSlotSetupDB.LoadDoctorDropDownLists();
                // An empty list is not treated as an error: it yields StatusCode 0 with No record
                // found!!! and leaves Data unset.
                if (list.Count > 0)
                {
                    messageInformation.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list));
                    messageInformation.StatusCode = 1;
                    messageInformation.StatusMessage = "Success";
                }
                else
                {
                    messageInformation.StatusCode = 0;
                    messageInformation.StatusMessage = "No record found!!!";
                }
                return messageInformation;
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

        [HttpPost]
        public async Task<CommonDataOut> SearchDatas()
        {
            CommonDataOut messageInformation = new CommonDataOut();
            try
            {
                TimeSlotSetup searchCriteria;
                string json;
                using (var sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    searchCriteria = JsonConvert.DeserializeObject<TimeSlotSetup>(json.ToString());
                }

                // The DataSet comes back from the data layer unchanged, and a null result is
                // handled by the check below.
                DataSet dataSet = await _timeSlotSetupDB.SearchDatas(searchCriteria);

                // Success needs a non-null DataSet whose first table has at least one row, and
                // rows in later tables alone do not count; two tables with the first empty and the
                // second holding 5 rows give StatusCode 0.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // The whole DataSet is serialized into Data, including every table, not just
                    // the first one.
                    messageInformation.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                    messageInformation.StatusCode = 1;
                    messageInformation.StatusMessage = "Success";
                }
                else
                {
                    messageInformation.StatusCode = 0;
                    messageInformation.StatusMessage = "No record found!!!";
                }
                return messageInformation;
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

        [HttpPost]
        public async Task<CommonDataOut> SaveDatas()
        {
            CommonDataOut messageInformation = new CommonDataOut();
            try
            {
                // Holds the record to save, parsed from the body the same way as in SearchDatas.
                TimeSlotSetup searchCriteria;
                string json;
                using (var sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    searchCriteria = JsonConvert.DeserializeObject<TimeSlotSetup>(json.ToString());
                }

                // The save result is judged by the same first-table row test as a search, so a
                // save whose returned first table is empty is reported as No record found!!!.
                DataSet dataSet = await _timeSlotSetupDB.SaveDatas(searchCriteria);

                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    messageInformation.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet));
                    messageInformation.StatusCode = 1;
                    messageInformation.StatusMessage = "Success";
                }
                else
                {
                    messageInformation.StatusCode = 0;
                    messageInformation.StatusMessage = "No record found!!!";
                }
                return messageInformation;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when reading, parsing, the database call or serialization threw.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
