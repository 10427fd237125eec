/*
 * Backs a bearer-authenticated screen for freezing employee lists. It fetches department and
 * pending freeze lists, fills the sector, vertical and department dropdowns, adds employees to a
 * freeze list, reads a flag and runs the round-group freeze. Most actions parse the raw body as
 * plain JSON into ExaminationEntities, a list of them or an int, and return the
 * FreezeEmployeeListDB result unchanged. The dropdown actions instead map Value/Text pairs into
 * Id/Title items and encrypt them. Exceptions are logged, and a default or "Please try again"
 * response is returned.
 */
#region - NameSpases -
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using ExaminationEntities = LordeFen.Core.Business.ClinicalInformationBE.ExaminationEntities;
#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a bearer token. DecryptAPIRequest is applied class-wide with its
    /// arguments as given, while the actions themselves call no decrypt routine on the body.
    /// </summary>
    [ApiController]
    [Asp.Versioning.ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class FreezeEmployeeListController : ControllerBase
    {
        #region - Local Veriables -
        /// <summary>
        /// Taken directly from injection, unlike ForgotPasswordController, which chooses its
        /// connection from the OrgId header.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettingsProperties;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        #endregion

        #region - Construtor -
        public FreezeEmployeeListController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
           Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingsProperties, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            this.configuration = configuration;
        }
        #endregion

        #region - Freez Employee List Objects -
        /// <summary>
        /// Returns a new FreezeEmployeeListDB on each access. Each action touches it once, so no
        /// state carries between or within calls.
        /// </summary>
        private FreezeEmployeeListDB freezeEmployeeListService
        {
            get { return new FreezeEmployeeListDB(strConnectionString, appSettingsProperties); }
        }
        #endregion

        #region - Common Function Object -
        /// <summary>
        /// Used in this controller only by LoadDropDownsBussiness and built per access from the
        /// connection and configuration.
        /// </summary>
        public CommonFunction _commonFunctionObj
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }
        #endregion

        #region - Get Freez Employee List - 
        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentFreezeEmployeeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationEntities objExaminationEntities = new ExaminationEntities();
            try
            {
                // The body is deserialized as-is, with no unwrapping or decrypt step, unlike the
                // forgot-password actions.
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    objExaminationEntities = JsonConvert.DeserializeObject<ExaminationEntities>(request);
                }
                // commonDataOutObj is replaced only after the service returns, so on any exception
                // the empty CommonDataOut created above is returned.
                commonDataOutObj = await freezeEmployeeListService.GetDepartmentFreezeEmployeeList(objExaminationEntities);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Get Freez Request List - 
        [HttpPost]
        public async Task<CommonDataOut> GetPendingFreezeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ExaminationEntities objExaminationEntities;
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    // Same plain-JSON parsing as GetDepartmentFreezeEmployeeList. The variable is
                    // assigned only inside the using block, so a parse failure skips the service
                    // call.
                    objExaminationEntities = JsonConvert.DeserializeObject<ExaminationEntities>(request);
                }
                commonDataOutObj = await freezeEmployeeListService.GetPendingFreezeList(objExaminationEntities);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Load Dropdown Bussiness -
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsBussiness()
        {
            try
            {
                // Each item's Value becomes Id and its Text becomes Title; for example, Value "3"
                // with Text "North" becomes {Id:"3", Title:"North"}.
                var _CommonList = new List<CommonIDTitle<string, string>>();
                var lstCommon = await _commonFunctionObj.LoadDropDownsBussiness();
                foreach (var obj in lstCommon)
                {
                    var CommonIDTitleObj = new CommonIDTitle<string, string>();
                    CommonIDTitleObj.Id = obj.Value;
                    CommonIDTitleObj.Title = obj.Text;
                    _CommonList.Add(CommonIDTitleObj);
                }
                // An empty list gives Data null, status 0 and "No record found!!!", while any
                // items give status 1, "Success" and encrypted JSON.
                return new CommonDataOut
                {
                    Data = _CommonList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_CommonList)) : null,
                    StatusCode = _CommonList.Count > 0 ? 1 : 0,
                    StatusMessage = _CommonList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, and returns status 0 with a retry message and no
            // Data.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region - Dropdown Sector Value Changed -
        [HttpPost]
        public async Task<CommonDataOut> ddlSectorChanged()
        {
            try
            {
                int intSectorID = 0;

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    // The body must be a bare JSON integer; for example, a body of 12 gives sector
                    // id 12. Anything else throws and falls through to the retry response.
                    intSectorID = JsonConvert.DeserializeObject<int>(request.ToString());
                }
                var lstVertical = await freezeEmployeeListService.ddlSector_SelectedIndexChanged(intSectorID);
                var _VerticalDropDown = new List<CommonIDTitle<string, string>>();
                foreach (var obj in lstVertical)
                {
                    var CommonIDTitleObj = new CommonIDTitle<string, string>();
                    CommonIDTitleObj.Id = obj.Value;
                    CommonIDTitleObj.Title = obj.Text;
                    _VerticalDropDown.Add(CommonIDTitleObj);
                }
                // Unlike LoadDropDownsBussiness, Data is encrypted even for an empty list, which
                // serializes as [], while StatusCode still drops to 0.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_VerticalDropDown)),
                    StatusCode = _VerticalDropDown.Count > 0 ? 1 : 0,
                    StatusMessage = _VerticalDropDown.Count > 0 ? "Success" : "No record found!!!"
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
        #endregion

        #region -Vertical DropDown Index Changed -
        [HttpPost]
        public async Task<CommonDataOut> ddlVerticalChanged()
        {
            try
            {
                int intVerticalID = 0;

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    // Same bare-integer body as ddlSectorChanged, here read as a vertical id.
                    intVerticalID = JsonConvert.DeserializeObject<int>(request.ToString());
                }
                var lstDepartment = await freezeEmployeeListService.ddlVertical_SelectedIndexChanged(intVerticalID);
                var _DepartmentDropDown = new List<CommonIDTitle<string, string>>();
                foreach (var obj in lstDepartment)
                {
                    var CommonIDTitleObj = new CommonIDTitle<string, string>();
                    CommonIDTitleObj.Id = obj.Value;
                    CommonIDTitleObj.Title = obj.Text;
                    _DepartmentDropDown.Add(CommonIDTitleObj);
                }
                // Empty results follow the same rule as ddlSectorChanged: encrypted [] with status
                // 0 and "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_DepartmentDropDown)),
                    StatusCode = _DepartmentDropDown.Count > 0 ? 1 : 0,
                    StatusMessage = _DepartmentDropDown.Count > 0 ? "Success" : "No record found!!!"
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
        #endregion

        #region - Add Freez Employee To list -
        [HttpPost]
        public async Task<CommonDataOut> CreateDepartmentFreezeEmployeeAdd()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                List<ExaminationEntities> objlstExaminationEntities;
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    // The body must be a JSON array of entities, and the whole list goes to the
                    // service in one call.
                    objlstExaminationEntities = JsonConvert.DeserializeObject<List<ExaminationEntities>>(request);
                }
                commonDataOutObj = await freezeEmployeeListService.CreateDepartmentFreezeEmployeeAdd(objlstExaminationEntities);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Get Questionair Flage -
        [HttpPost]
        public async Task<CommonDataOut> GetFlage()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ExaminationEntities objExaminationEntities;
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    objExaminationEntities = JsonConvert.DeserializeObject<ExaminationEntities>(request);
                }
                // The integer is serialized as a JSON number, so 1 becomes "1" before encryption.
                // Status 1 and "Success" are set only after the call returns, so a failure leaves
                // Data and status at their defaults.
                int intFlage = await freezeEmployeeListService.GetFlage(objExaminationEntities);
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(intFlage));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region - Freez Employee Run Round - 
        [HttpPost]
        public async Task<CommonDataOut> FreezeEmployeeOnRoundGroup()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ExaminationEntities objExaminationEntities;
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var request = body.ToString();
                    objExaminationEntities = JsonConvert.DeserializeObject<ExaminationEntities>(request);
                }
                // The service result is returned as produced, with no encryption or status added
                // here.
                commonDataOutObj = await freezeEmployeeListService.FreezeEmployeeOnRoundGroup(objExaminationEntities);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
