/*
 * Serves three POST endpoints for audiometry examination data. Each one reads the raw request body
 * as a flat JSON object, converts the named entries, calls a database class bound to the
 * organisation's connection string, and returns a CommonDataOut whose Data is encrypted JSON. The
 * constructor picks that connection string once per controller instance, from either the OrgId
 * header or the session profile. The two chart endpoints return a whole DataSet, with a status
 * taken from the first table's row count. SaveAudiometry first saves an Auditory entity, then
 * stores the two ratio strings against the id that save returns. Exceptions inside each action are
 * logged and turned into StatusCode 0 with a generic message.
 */
#region Reference

using Newtonsoft.Json;

using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;

using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;

using System;
using System.Collections.Generic;

using System.Data;

using System.IO;

using System.Threading.Tasks;


using Asp.Versioning;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// This is to load all the examination api methods 
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationAudioAllController : ControllerBase
    {

        #region Reference

        /// <summary>
        /// Set only in the constructor, then read by the _examinationAudioAllDB property and by
        /// SaveAudiometry, so every call in one request uses the same organisation's database.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        public ExaminationAudioAllController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingsProperties)
        {
            _context = context;
            _Configuration = configuration;

            // The header is used only when OrgId is non-empty and no session profile exists; a
            // signed-in profile wins even if the header is present. For example, header "12" with
            // profile OrgId 5 selects the connection for org 5.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // A non-numeric OrgId header makes int.Parse throw FormatException here, before
                // any action method runs, so the actions' catch blocks do not handle it.
                strConnectionString = Common.GetConnectionStringByOrgId((int.Parse(_context.HttpContext.Request.Headers["OrgId"])), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each get builds a new ExaminationAudioAllDB from the stored connection options, so no
        /// database object or state carries over between two uses.
        /// </summary>
        private ExaminationAudioAllDB _examinationAudioAllDB
        {
            get
            {
                return new ExaminationAudioAllDB(strConnectionString);
            }
        }

        #endregion

        #region DetailGetForChart

        /// <summary>
        ///Detail Get For Chart
        /// </summary>
        /// <remarks>
        /// Sample request:
        /// [
        ///  {
        ///    "ExamId": 0,
        ///    "Flag": 0,
        ///  }
        ///]
        /// </remarks>
        /// <returns>Encrypt task object</returns>
        [HttpPost]
        public async Task<CommonDataOut> DetailGetForChart()
        {
            var commondataout = new CommonDataOut();
            var dics = new Dictionary<string, string>();
            try
            {
                string readTask;
                // The body must be a single JSON object whose values convert to strings; an array
                // or nested object makes DeserializeObject throw, and control passes to the catch
                // below.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    readTask = await sr.ReadToEndAsync();
                    var json = readTask;
                    dics = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                // A missing key throws KeyNotFoundException. A JSON null value arrives as a null
                // string, which Convert.ToInt64 turns into 0, so {"ExamId": null} queries exam 0.
                long ExamId = System.Convert.ToInt64(dics["ExamId"]);
                int Flag = System.Convert.ToInt32(dics["Flag"]);
                DataSet dsExaminationDetails = await _examinationAudioAllDB.DetailGetForChart(ExamId, Flag);
                // Newtonsoft writes the DataSet as an object keyed by table name, each holding an
                // array of row objects, so every returned table reaches the caller.
                string JsonData = JsonConvert.SerializeObject(dsExaminationDetails);
                commondataout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonData),
                    StatusCode = (dsExaminationDetails.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (dsExaminationDetails.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                // The failure response has no Data, so callers must check StatusCode before
                // decrypting.
                Log.Error(exp, exp.Message);
                commondataout = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataout;
        }
        #endregion

        #region DetailGetForChartR

        /// <summary>
        ///Detail Get For Chart R
        /// </summary>
        /// <remarks>
        /// Sample request:
        /// [
        ///  {
        ///    "ExamId": 0,
        ///    "Flag": true,
        ///  }
        ///]
        /// </remarks>
        /// <returns>Encrypt task object</returns>
        [HttpPost]
        public async Task<CommonDataOut> DetailGetForChartR()
        {
            var commondataout = new CommonDataOut();
            var dics = new Dictionary<string, string>();
            try
            {
                string readTask;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    readTask = await sr.ReadToEndAsync();
                    var json = readTask;
                    dics = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                long ExamId = System.Convert.ToInt64(dics["ExamId"]);
                // Convert.ToBoolean accepts only "true" or "false", in any letter case; a body
                // value such as "1" throws FormatException and yields the generic failure
                // response.
                bool Flag = System.Convert.ToBoolean(dics["Flag"]);
                DataSet dsExaminationDetails = await _examinationAudioAllDB.DetailGetForChartR(ExamId, Flag);
                string JsonData = JsonConvert.SerializeObject(dsExaminationDetails);
                commondataout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonData),
                    StatusCode = (dsExaminationDetails.Tables[0].Rows.Count > 0) ? 1 : 0,
                    StatusMessage = (dsExaminationDetails.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                commondataout = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataout;
        }

        #endregion

        #region SaveAudiometry

        /// <summary>
        /// Save Audiometry
        /// </summary>
        /// <returns>Encrypt task object</returns>

        [HttpPost]
        public async Task<CommonDataOut> SaveAudiometry()
        {
            var commondataout = new CommonDataOut();
            var dics = new Dictionary<string, string>();
            try
            {
                string readTask;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    readTask = await sr.ReadToEndAsync();
                    var json = readTask;
                    dics = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }

                // This action reads the key ExaminationId, not the ExamId used by the chart
                // endpoints.
                long ExaminationId = System.Convert.ToInt64(dics["ExaminationId"]);

                // The flags arrive as integers, and only the value 1 maps to true below; 0, 2 or
                // -1 all become false.
                int IsRuleLeft = System.Convert.ToInt32(dics["IsRuleLeft"]);
                int IsExaminationLeft = System.Convert.ToInt32(dics["IsExaminationLeft"]);

                int IsRuleRight = System.Convert.ToInt32(dics["IsRuleRight"]);
                int IsExaminationRight = System.Convert.ToInt32(dics["IsExaminationRight"]);

                int IsDoneLeft = System.Convert.ToInt32(dics["IsDoneLeft"]);
                int IsDoneRight = System.Convert.ToInt32(dics["IsDoneRight"]);

                int leftRemark = System.Convert.ToInt32(dics["leftRemark"]);
                int leftAcRes = System.Convert.ToInt32(dics["leftAcRes"]);
                int leftBcRes = System.Convert.ToInt32(dics["leftBcRes"]);

                int RightRemark = System.Convert.ToInt32(dics["RightRemark"]);
                int RightAcRes = System.Convert.ToInt32(dics["RightAcRes"]);
                int RightBcRes = System.Convert.ToInt32(dics["RightBcRes"]);

                // Convert.ToString on a string returns it unchanged, so a null ratio stays null
                // when passed on to the second save.
                string AcRatioLeft = System.Convert.ToString(dics["AcRatioLeft"]);
                string AcRatioRight = System.Convert.ToString(dics["AcRatioRight"]);

                int IsDoneManuallyLeft = System.Convert.ToInt32(dics["IsDoneManuallyLeft"]);
                int IsDoneManuallyRight = System.Convert.ToInt32(dics["IsDoneManuallyRight"]);

                // These four strings are taken as-is with no conversion, so a JSON null is stored
                // as null.
                string OshaAcLeftResult = dics["OshaAcLeftResult"];
                string OshaAcRightResult = dics["OshaAcRightResult"];

                string LeftManualRemark = dics["LeftManualRemark"];
                string RightManualRemark = dics["RightManualRemark"];

                var entity = new Auditory();

                long outExaminationId = 0;

                // OrgId comes from the session profile, not from the OrgId header the constructor
                // may have used. If there is no profile, this line throws and the catch returns
                // the failure response.
                entity.OrgId = SecuritySession.UserProfile.OrgId;
                entity.SourceId = ExaminationId;
                // These fixed values are set the same way for every save, whatever the request
                // holds.
                entity.SourceTypeId = 1002;
                entity.SideId = 2;
                entity.Id = 0;

                // Each flag below follows the same rule, true only when the integer is exactly 1,
                // and each side's flags feed its own entity properties.
                if (IsExaminationLeft == 1)
                {
                    entity.IsByExaminationLeft = true;
                }
                else
                {
                    entity.IsByExaminationLeft = false;
                }

                if (IsRuleLeft == 1)
                {
                    entity.IsByRuleLeft = true;
                }
                else
                {
                    entity.IsByRuleLeft = false;
                }

                if (IsDoneLeft == 1)
                {
                    entity.IsDoneLeft = true;
                }
                else
                {
                    entity.IsDoneLeft = false;
                }

                if (IsDoneManuallyLeft == 1)
                {
                    entity.IsDoneManuallyLeft = true;
                }
                else
                {
                    entity.IsDoneManuallyLeft = false;
                }

                if (IsDoneManuallyRight == 1)
                {
                    entity.IsDoneManuallyRight = true;
                }
                else
                {
                    entity.IsDoneManuallyRight = false;
                }

                entity.AudiometryResultRemarkLeftId = leftRemark;
                entity.AudiomentryAcResultLeftId = leftAcRes;
                entity.AudiomentryBcResultLeftId = leftBcRes;
                // Both sides' OSHA result strings are set here, among the left-side fields.
                entity.LeftAcOshaResult = OshaAcLeftResult;
                entity.RightAcOshaResult = OshaAcRightResult;

                if (IsExaminationRight == 1)
                {
                    entity.IsByExaminationRight = true;
                }
                else
                {
                    entity.IsByExaminationRight = false;
                }
                if (IsRuleRight == 1)
                {
                    entity.IsByRuleRight = true;
                }
                else
                {
                    entity.IsByRuleRight = false;
                }
                if (IsDoneRight == 1)
                {
                    entity.IsDoneRight = true;
                }
                else
                {
                    entity.IsDoneRight = false;
                }

                // Right-side remark and AC/BC result ids are copied unchanged from the parsed
                // integers; no range is checked here.
                entity.AudiometryResultRemarkRightId = RightRemark;
                entity.AudiomentryAcResultRightId = RightAcRes;
                entity.AudiomentryBcResultRightId = RightBcRes;
                entity.LeftManualRemark = LeftManualRemark;
                entity.RightManualRemark = RightManualRemark;

                // The common DB uses the same connection options as the audio DB, so both writes
                // target one organisation.
                var _examinationCommonDB = new ExaminationCommonDB(strConnectionString);
                // The returned id keys the ratio save and also becomes the response payload.
                outExaminationId = await _examinationCommonDB.SaveAudiometry(entity);
                // The ratio strings are stored against the id from the entity save, so this call
                // has to come after that save.
                _examinationAudioAllDB.SaveAudiometry(outExaminationId, AcRatioLeft, AcRatioRight);
                // Data is the encrypted JSON of the returned id; for example, id 57 serializes to
                // "57" before encryption. StatusCode is 1 whatever id comes back, including 0.
                commondataout = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(outExaminationId)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception exp)
            {
                // A failure in either save lands here, and the response carries no id even if the
                // first save already finished.
                Log.Error(exp, exp.Message);
                commondataout = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataout;
        }

        #endregion
    }
}
