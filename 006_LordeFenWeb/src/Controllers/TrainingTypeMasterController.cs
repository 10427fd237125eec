/*
 * Serves versioned, bearer-authenticated POST endpoints that list, fetch, save and delete training
 * type master records. Each action deserializes the JSON body into a TrainingTypeMaster and passes
 * it to a TrainingTypeMasterDB created on access. It returns a CommonDataOut whose Data is the
 * result, serialized and passed through Common.EncryptAPIData_unicode. Before a write, the code
 * checks whether the record is referenced elsewhere: deactivating an existing record consults
 * CommonFunction.IsReferedInTransaction, while deleting uses the data layer's IsReffered. A
 * positive check returns at once without writing. Exceptions are logged and reported as status 0
 * with a generic message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]

    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class  TrainingTypeMasterController : ControllerBase
    {
        // Connection string options, handed to each TrainingTypeMasterDB and CommonFunction
        // instance.
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        // Configuration, needed only to build CommonFunction.
        private readonly IConfiguration _Configuration;

        public  TrainingTypeMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        // A new instance on every access, so two uses inside one action create two separate
        // objects.
        private TrainingTypeMasterDB  TrainingTypeMasterDB
        {
            get
            {
                return new TrainingTypeMasterDB(_strConnectionString);
            }
        }

        // CreateorUpdateTrainingTypeMaster uses this only for the reference check before a record
        // is deactivated.
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTrainingTypeMasterList()
        {
            CommonDataOut outdata;
            try
            {

                TrainingTypeMaster  _TrainingTypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TrainingTypeMaster = JsonConvert.DeserializeObject<TrainingTypeMaster >(data.ToString());
                }

                // The posted object serves as the filter; a null result gives status 0, while an
                // empty list still gives status 1.
                List<TrainingTypeMaster> _TrainingTypeMasterList = await TrainingTypeMasterDB.GetTrainingTypeMasterList(_TrainingTypeMaster);

                outdata = new CommonDataOut
                {
                    Data = _TrainingTypeMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_TrainingTypeMasterList)) : null,
                    StatusCode = _TrainingTypeMasterList != null ? 1 : 0,
                    StatusMessage = _TrainingTypeMasterList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTrainingTypeMaster()
        {
            CommonDataOut outdata;
            try
            {

                TrainingTypeMaster  _TrainingTypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TrainingTypeMaster = JsonConvert.DeserializeObject<TrainingTypeMaster >(data.ToString());
                }

                // Only Id and OrgId from the body are used, and the result replaces the request
                // object, so null from the data layer becomes "No record found!!!"; if the body
                // deserializes to null, reading Id throws and the catch answers.
                _TrainingTypeMaster = await TrainingTypeMasterDB.GetTrainingTypeMaster(_TrainingTypeMaster.Id, (int)_TrainingTypeMaster.OrgId);

                outdata = new CommonDataOut
                {
                    Data = _TrainingTypeMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_TrainingTypeMaster)) : null,
                    StatusCode = _TrainingTypeMaster != null ? 1 : 0,
                    StatusMessage = _TrainingTypeMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateTrainingTypeMaster()
        {
            CommonDataOut outdata;
            try
            {
                TrainingTypeMaster  TrainingTypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    TrainingTypeMaster  = JsonConvert.DeserializeObject<TrainingTypeMaster >(data.ToString());
                }
                bool IsReferred = false;

                // Id above 0 marks an existing record; with Id 0 the reference check is skipped,
                // so a new record goes straight to save even if it is flagged obsolete.
                if (TrainingTypeMaster.Id > 0)
                {
                    if (TrainingTypeMaster.IsObsolete)
                    {
                        // Example: Id 7, IsObsolete true and still referenced in a transaction
                        // gives -104 in both Data and StatusCode, and the save never runs.
                        IsReferred = await CommonFunction.IsReferedInTransaction(TrainingTypeMaster.Id, TableEnum.sHrm_tTrainingTypeMaster, true);
                        if (IsReferred)
                        {
                            return new CommonDataOut
                            {
                                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                                StatusCode = -104,
                                StatusMessage = "Record referred cannot be InActive"
                            };
                        }
                    }
                }

                // Item1 becomes both the encrypted Data and the StatusCode, and Item2 becomes the
                // message, so the data layer defines what the codes mean.
                Tuple<int, string> statuscode = await TrainingTypeMasterDB.CreateorUpdateTrainingTypeMaster(TrainingTypeMaster);

                outdata = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statuscode.Item1)),
                    StatusCode = statuscode.Item1,
                    StatusMessage = statuscode.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteTrainingTypeMaster()
        {
            CommonDataOut outdata;
            try
            {
                TrainingTypeMaster _TrainingTypeMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _TrainingTypeMaster = JsonConvert.DeserializeObject<TrainingTypeMaster>(data.ToString());
                }
                bool IsReferred = false;
                // This reference check goes through the data layer with the whole request object,
                // not through CommonFunction.
                IsReferred = await TrainingTypeMasterDB.IsReffered(_TrainingTypeMaster);
                // A referenced record gets Data -103 but StatusCode 0, the same code the catch
                // path uses, so clients must read Data or the message to tell a blocked delete
                // from a failure.
                if (IsReferred == false)
                {
                    // The delete is keyed only by Id and OrgId; the other posted fields are
                    // ignored.
                    Tuple<int, string> statuscode = await TrainingTypeMasterDB.DeleteTrainingTypeMaster(_TrainingTypeMaster.Id, (int)_TrainingTypeMaster.OrgId);

                    outdata = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statuscode.Item1)),
                        StatusCode = statuscode.Item1,
                        StatusMessage = statuscode.Item2
                    };

                    return outdata;
                }
                else
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            // This is reached only from the catch block, because both branches of the try return
            // early.
            return outdata;
        }
    }
}
