/*
 * Provides list, read, save and delete actions for feedback master records over versioned,
 * bearer-authenticated POST routes. The OrgId request header selects connection settings at
 * construction, and the FeedbackMasterDB and commonFunction properties each build a new helper on
 * those settings whenever they are read. Every action deserializes the request body as a
 * FeedbackMaster, calls the data layer and returns a CommonDataOut whose Data is encrypted JSON.
 * Deletes, and saves that mark an existing record obsolete, first check for references and stop
 * with -103 or -104 when one is found. Other failures are logged and returned as status 0.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class FeedbackMasterController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        private readonly ICache Cache;
        public FeedbackMasterController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration, ICache cache)
        {
            this._Configuration = configuration;
            // int.Parse runs during construction, so an absent or non-numeric OrgId header throws
            // before any action starts and escapes the actions' catch blocks.
            this.strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_ = context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }

        public FeedbackMasterDB FeedbackMasterDB
        {
            get
            {
                // A new FeedbackMasterDB is created on every read of this property, so two uses
                // within one action get two separate instances.
                return new FeedbackMasterDB(this.strConnectionString);
            }
        }

        public Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Pages.Pages.Common.CommonFunction(this.strConnectionString, _Configuration);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetFeedbackMasterList()
        {
            try
            {
                FeedbackMaster _FeedbackMaster;
                // Disposing the reader disposes Request.Body too. The text is deserialized
                // unchanged, and an empty body gives null, which the data call below receives.
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var Encryptdata = content;
                    var DecryptData = Encryptdata.ToString();
                    _FeedbackMaster = JsonConvert.DeserializeObject<FeedbackMaster>(DecryptData.ToString());
                }

                List<FeedbackMaster> Result = await FeedbackMasterDB.GetFeedbackMasterList(_FeedbackMaster);
                // Only null counts as no record; an empty list is returned as status 1 with Data
                // holding an encrypted empty JSON array.
                var _CommonDataOut = new CommonDataOut
                {
                    Data = Result != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result != null ? 1 : 0,
                    StatusMessage = Result != null ? "Success" : "No record found!!!"
                };
                return _CommonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetFeedbackMaster()
        {
            try
            {
                FeedbackMaster _FeedbackMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var Encryptdata = content;
                    var DecryptData = Encryptdata.ToString();
                    _FeedbackMaster = JsonConvert.DeserializeObject<FeedbackMaster>(DecryptData.ToString());
                }

                // Id and OrgId are taken from the body. A null deserialized object makes this line
                // throw, and the catch turns that into the status 0 failure response.
                FeedbackMaster Result = await FeedbackMasterDB.GetFeedbackMaster(_FeedbackMaster.Id, _FeedbackMaster.OrgId);
                var _CommonDataOut = new CommonDataOut
                {
                    Data = Result != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result != null ? 1 : 0,
                    StatusMessage = Result != null ? "Success" : "No record found!!!"
                };
                return _CommonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateFeedbackMaster()
        {
            try
            {
                FeedbackMaster FeedbackMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var _Encryptdata = content;
                    var _DecryptData = _Encryptdata.ToString();
                    FeedbackMaster = JsonConvert.DeserializeObject<FeedbackMaster>(_DecryptData.ToString());
                }
                // Only existing records (Id above zero) that are being marked obsolete are
                // checked. For example, Id 7 with IsObsolete true and a reference stops with -104,
                // while Id 0 with IsObsolete true goes straight to the save.
                bool isReferedInTransaction = false;
                if (FeedbackMaster.Id > 0) 
                {
                    if (FeedbackMaster.IsObsolete)
                    {
                        // Uses the commonFunction helper with this record's Id and the feedback
                        // master table enum, passing the final true argument as given.
                        isReferedInTransaction = await commonFunction.IsReferedInTransaction(FeedbackMaster.Id, Core.Framework.DatabaseBE.TableEnum.sSupport_tFeedbackMaster, true);
                        if (isReferedInTransaction)
                        {
                            return new CommonDataOut
                            {
                                Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                                StatusCode = -104,
                                StatusMessage = "Record referred cannot be InActive"
                            };
                        }
                    }
                }
                // The data layer returns a pair. Item1 is used both as StatusCode and, encrypted,
                // as Data, and Item2 becomes StatusMessage, so the save's own result codes reach
                // the caller unchanged.
                var result = await FeedbackMasterDB.CreateorUpdateFeedbackMaster(FeedbackMaster);
                var _CommonDataOut = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                    StatusCode = result.Item1,
                    StatusMessage = result.Item2
                };
                return _CommonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteFeedbackMaster()
        {
            try
            {
                FeedbackMaster _FeedbackMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    var Encryptdata = content;
                    var DecryptData = Encryptdata.ToString();
                    _FeedbackMaster = JsonConvert.DeserializeObject<FeedbackMaster>(DecryptData.ToString());
                }
                // The whole deserialized object goes to the reference check, but the delete itself
                // uses only Id and OrgId.
                bool isRefffered = await FeedbackMasterDB.IsReffered(_FeedbackMaster);
                if (!isRefffered)
                {
                    var result = await FeedbackMasterDB.DeleteFeedbackMaster(_FeedbackMaster.Id, _FeedbackMaster.OrgId);
                    var _CommonDataOut = new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                        StatusCode = result.Item1,
                        StatusMessage = result.Item2
                    };
                    return _CommonDataOut;
                }
                else
                {
                    // Referenced records are never deleted here. The -103 code is returned both as
                    // StatusCode and as encrypted Data, the same shape as the -104 response in the
                    // save action.
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = -103,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }
            }
            catch (Exception ex)
            {
                // Logged exceptions fall through to the shared status 0 reply, whose code is the
                // same as the no-record replies in the read actions.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
