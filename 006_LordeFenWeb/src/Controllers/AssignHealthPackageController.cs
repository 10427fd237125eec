/*
 * Exposes HTTP POST endpoints that load dropdown data, list health packages and round groups, save
 * package assignments and list assigned employees. Each action resolves a per-organisation
 * connection through the constructor, calls a fresh AssignHealthPackageDB, serializes the result
 * with Newtonsoft.Json, encrypts the JSON string and wraps it in a CommonDataOut with a status
 * code and message. Most actions read the raw request body into an AssignHealthPackage first;
 * BindEmployeeDetails takes no input. Exceptions are logged with Serilog and turned into a failure
 * CommonDataOut instead of reaching the client.
 */
#region NameSpaces
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Pages.Pages.Common;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(new object[] { 2, 5, 4, 10 })]
    public class AssignHealthPackageController : ControllerBase
    {
        #region Variables

        private readonly IConfiguration _Configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        #endregion


        #region Constructor
        public AssignHealthPackageController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // The connection is chosen from the OrgId request header when the controller is built,
            // so every action works on that organisation's database. int.Parse throws if the
            // header is missing, not numeric, or holds several values that the
            // StringValues-to-string cast joins with commas, and the request then fails before any
            // action's try block.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        #endregion
        // Expression-bodied property, so each access builds a new AssignHealthPackageDB on the
        // same connection options.
        private AssignHealthPackageDB _AssignHealthPackageDB => new AssignHealthPackageDB(strConnectionString);
        private CommonFunction _CommonFunction => new CommonFunction(strConnectionString, _Configuration);


        #region HttpPost
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeDetails()
        {
            try
            {
                // BindDropDowns is called synchronously; the Task.FromResult wrapper below only
                // adapts the value to the async signature.
                var commonDataOutObj = _AssignHealthPackageDB.BindDropDowns();
                return await Task.FromResult(new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(commonDataOutObj)),
                    StatusCode = commonDataOutObj.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = commonDataOutObj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged, because the try block always
            // returns otherwise.
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
        }
        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageDropDownList()
        {
            try
            {
                string objReq = null;
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once in this action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }

                // The whole JSON body is bound to AssignHealthPackage, and the same type is used
                // by every action that reads input.
                var objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));

                var ObjDt = await _AssignHealthPackageDB.GetHealthPackageDropDownList(objDeSerializeObject);
                return await Task.FromResult(new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ObjDt)),
                    StatusCode = ObjDt.Count > 0 ? 1 : 0,
                    StatusMessage = ObjDt.Count > 0 ? "Success" : "No record found!!!"
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
        }
        [HttpPost]
        public async Task<CommonDataOut> GetHealthPackageList()
        {
            try
            {

                string objReq = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }

                AssignHealthPackage objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));


                var ObjDt = await _AssignHealthPackageDB.GetHealthPackageList(objDeSerializeObject);
                return await Task.FromResult(new CommonDataOut
                {
                    Data = ObjDt != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjDt)) : null,
                    StatusCode = ObjDt != null ? 1 : 0,
                    StatusMessage = ObjDt != null ? "Success" : "No record found!!!"
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This failure message is more specific than the "Please try again" text the other
            // actions return.
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." });
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {
            try
            {
                string objReq = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }

                AssignHealthPackage objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));


                var ObjDt = await _AssignHealthPackageDB.LoadRoundGroupMaster(objDeSerializeObject);
                // Success is returned only when Common.CheckDsIsNull returns true. Otherwise
                // control falls through to the same failure response used for exceptions.
                if (Common.CheckDsIsNull(ObjDt))
                {

                    return await Task.FromResult(new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjDt)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
        }    

        [HttpPost]
        public async Task<CommonDataOut> AssignHealthPackageSaveList()
        {
            try
            {
                string objReq = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }
                AssignHealthPackage objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));
                var ObjDt = await _AssignHealthPackageDB.AssignHealthPackageEmployeeSave(objDeSerializeObject);
                // The save result is numeric, and only a value above zero counts as success. For
                // example, 0 or -1 falls through to status 0 and "Please try again", and that
                // value is never sent back.
                if (ObjDt > 0)
                {
                    return await Task.FromResult(new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjDt)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
        }

        [HttpPost]
        public async Task<CommonDataOut> AssignHealthPackageAgeWise()
        {
          
            // Pre-built so the catch block can return status -1, which sets this action apart from
            // the status-0 failures of the other actions.
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                string objReq = null;
               
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }
                AssignHealthPackage objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));
                var ObjDt = await _AssignHealthPackageDB.AssignHealthPackageAgeWise(objDeSerializeObject);             
               

                return await Task.FromResult(new CommonDataOut
                {
                    Data = ObjDt.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjDt)) : null,
                    StatusCode = ObjDt.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ObjDt.Tables[0].Rows.Count > 0 ? "Success" : "Health Package Already Assigned."
                });
              

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;

            }
        }

        [HttpPost]
        public async Task<CommonDataOut> AssignEmployeeListGet()
        {
            try
            {
                string objReq = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    objReq = await sr.ReadToEndAsync();
                }
                AssignHealthPackage objDeSerializeObject = (AssignHealthPackage)Newtonsoft.Json.JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthPackage));
                var ObjDt = await _AssignHealthPackageDB.AssignEmployeeListGet(objDeSerializeObject);
                return await Task.FromResult(new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ObjDt)),
                    StatusCode = ObjDt.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ObjDt.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw, after the error has been logged.
            return await Task.FromResult(new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
        }
        #endregion
    }
}
