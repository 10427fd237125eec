/*
 * Provides authorized POST actions to list, fetch, create or update, and delete nationality master
 * records. Each action reads the raw request body as JSON into a NationalityMaster and calls a
 * database class built from the injected connection strings. It wraps the outcome in a
 * CommonDataOut whose Data holds the result serialized to JSON and passed through a Unicode
 * encryption helper. Before an existing record is marked obsolete, and before any delete, the code
 * checks whether the record is referenced elsewhere and refuses the change if it is. Any exception
 * is logged through Serilog and answered with status 0, a generic failure message and no Data.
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
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages;
using LordeFen.Web.Pages.Pages.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class NationalityMasterController : ControllerBase
    {
        /// <summary>
        /// These strings come straight from dependency injection and are not chosen per request
        /// from a header, so every database and reference call in this controller uses the same
        /// strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        public NationalityMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;

        }
        /// <summary>
        /// Each read creates a new database object; the delete action reads it twice, once for the
        /// reference check and once for the delete itself.
        /// </summary>
        private NationalityMasterDB NationalityMasterDB => new NationalityMasterDB(_strConnectionString);
        /// <summary>
        /// Each read creates a new instance; in this controller only the obsolete-record reference
        /// check in CreateorUpdateNationalityMaster uses it.
        /// </summary>
        public CommonFunction CommonFunction
        {
            get { return new CommonFunction(_strConnectionString, _Configuration); }
        }
        /// <summary>
        /// This method is used to get NationalityMaster List on Index Page with search.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetNationalityMasterList()
        {
            CommonDataOut commonDataOut;
            try
            {
                NationalityMaster NationalityMaster;
                string Data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    NationalityMaster = JsonConvert.DeserializeObject<NationalityMaster>(Data.ToString());
                }
                // A null list gives status 0, "No record found!!!" and null Data; an empty list is
                // not null, so it gives status 1, "Success" and the encrypted text of an empty
                // JSON array.
                List<NationalityMaster> NationalityMasterDetails = await NationalityMasterDB.GetNationalityMasterList(NationalityMaster);
                commonDataOut = new CommonDataOut
                {
                    Data = NationalityMasterDetails != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(NationalityMasterDetails)) : null,
                    StatusCode = NationalityMasterDetails != null ? 1 : 0,
                    StatusMessage = NationalityMasterDetails != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Malformed JSON or a database failure ends here with status 0 and no Data, the
                // same status and Data as a missing record, so only StatusMessage tells the two
                // apart.
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator.",
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// This method is used to get NationalityMaster.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetNationalityMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                NationalityMaster NationalityMaster;
                string Data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    NationalityMaster = JsonConvert.DeserializeObject<NationalityMaster>(Data.ToString());
                }
                // Only Id and OrgId from the body are used as lookup keys, and the variable is
                // then overwritten with the fetched record, so a null lookup gives status 0 with
                // no Data. A body of JSON null makes the property access throw, which lands in the
                // catch.
                NationalityMaster = await NationalityMasterDB.GetNationalityMaster(NationalityMaster.Id, (int)NationalityMaster.OrgId);
                commonDataOut = new CommonDataOut
                {
                    Data = NationalityMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(NationalityMaster)) : null,
                    StatusCode = NationalityMaster != null ? 1 : 0,
                    StatusMessage = NationalityMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator.",
                };
            }
            return commonDataOut;

        }

        /// <summary>
        /// This method is used to  create or update NationalityMaster
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateNationalityMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                NationalityMaster NationalityMaster;
                string Data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    NationalityMaster = JsonConvert.DeserializeObject<NationalityMaster>(Data.ToString());
                }
                bool IsReferred = false;
                // The reference check runs only for an existing record (Id above 0) that is being
                // marked obsolete; new records, and updates that keep a record active, go straight
                // to the database.
                if (NationalityMaster.Id > 0)
                {
                    if (NationalityMaster.IsObsolete)
                    {
                        // to check same record already present in transaction table ot not 
                        IsReferred = await CommonFunction.IsReferedInTransaction(NationalityMaster.Id, TableEnum.sHrm_tNationalityMaster, true);
                        if (IsReferred)
                        {
                            // This returns early with -104 in both StatusCode and the encrypted
                            // Data, and the create-or-update call is never made.
                            return new CommonDataOut
                            {
                                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                                StatusCode = -104,
                                StatusMessage = "Referred Data Cannot be Inactive"
                            };
                        }
                    }
                }


                // The first item of the database result becomes both StatusCode and the encrypted
                // Data, and the second item the message, so the client sees whatever code the
                // database layer reports.
                Tuple<int, string> DBResult = await NationalityMasterDB.CreateorUpdateNationalityMaster(NationalityMaster);
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DBResult.Item1)),
                    StatusCode = DBResult.Item1,
                    StatusMessage = DBResult.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// This method is used to delete the existing NationalityMaster
        /// </summary>

        [HttpPost]
        public async Task<CommonDataOut> DeleteNationalityMaster()
        {
            CommonDataOut commonDataOut;
            try
            {
                NationalityMaster _NationalityMaster;
                string Data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    Data = await sr.ReadToEndAsync();
                    _NationalityMaster = JsonConvert.DeserializeObject<NationalityMaster>(Data.ToString());
                }
                // Unlike the update path, the reference check runs on every delete whatever the
                // record's state; the delete is issued only after it reports no reference.
                bool Isreferred = await NationalityMasterDB.IsReffered(_NationalityMaster);
                if (!Isreferred)
                {
                    Tuple<int, string> DBResult = await NationalityMasterDB.DeleteNationalityMaster(_NationalityMaster.Id, (int)_NationalityMaster.OrgId);
                    // The success path returns directly; the shared response variable is assigned
                    // only on the referenced and exception paths.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DBResult.Item1)),
                        StatusCode = DBResult.Item1,
                        StatusMessage = DBResult.Item2
                    };
                }
                else
                {
                    // The -103 code appears only inside the encrypted Data while StatusCode stays
                    // 0, so a client must decrypt Data to read it; StatusMessage also separates
                    // this case from the generic failure, which has no Data.
                    commonDataOut = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

    }
}
