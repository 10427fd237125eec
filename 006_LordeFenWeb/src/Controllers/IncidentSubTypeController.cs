/*
 * Manages incident sub-type master records: listing parent incident types for a drop-down, listing
 * and fetching sub-types, creating or updating one, and deleting one. Each endpoint reads a JSON
 * IncidentSubTypeMaster from the raw body, calls IncidentSubTypeDB, and returns the JSON result
 * encrypted in Data. Before a record is made inactive or deleted, CommonFunction checks whether
 * transactions still refer to it, and the change is refused if they do. Errors are logged and
 * turned into a StatusCode 0 reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentSubTypeMasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Safety.IncidentSubTypeDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class IncidentSubTypeController : ControllerBase
    {
        #region "IncidentSubTypeController"
        /// <summary>
        /// Used exactly as injected, with no per-organisation lookup from headers or the session.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        private readonly IConfiguration _Configuration;

        public IncidentSubTypeController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        #endregion

        /// <summary>IncidentSubTypeDA</summary>
        private IncidentSubTypeDB IncidentSubTypeDA
        {
            get
            {
                // Each access creates a new IncidentSubTypeDB over the injected connection
                // strings.
                return new IncidentSubTypeDB(_strConnectionString);
            }
        }
        public CommonFunction CommonFunction
        {
            get
            {
                // Each access creates a new CommonFunction, which combines the connection strings
                // with configuration for the reference checks below.
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        #region "Incident SubType Master Details"
        /// <summary>GetIncidentTypeMasterDropDownList</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentTypeMasterDropDownList()
        {
            try
            {
                IncidentSubTypeMaster IncidentSubTypeMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    IncidentSubTypeMaster = JsonConvert.DeserializeObject<IncidentSubTypeMaster>(body.ToString());
                }
                // An empty body deserializes to null, so reading IsObsolete throws and the reply
                // is the generic "Please try again".
                var isObsolete = IncidentSubTypeMaster.IsObsolete;
                var dataSet = await IncidentSubTypeDA.GetIncidentTypeMasterDropDownList(isObsolete);
                // StatusCode is 1 only when the first table has rows. Data is encrypted and sent
                // even when that table is empty, alongside StatusCode 0 and "No record found!!!".
                // A DataSet with no tables throws and gets the generic reply.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)), StatusCode = dataSet.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = dataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>GetIncidentSubTypeMasterList</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentSubTypeMasterList()
        {
            try
            {
                IncidentSubTypeMaster incidentSubTypeMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    incidentSubTypeMaster = JsonConvert.DeserializeObject<IncidentSubTypeMaster>(body.ToString());
                }

                // The whole deserialized object is passed through as the filter, so its fields
                // decide which sub-types are listed.
                List<IncidentSubTypeMaster> dsResult = await IncidentSubTypeDA.GetIncidentSubTypeMasterList(incidentSubTypeMaster);
                // Only a null list counts as no record. An empty list still gives StatusCode 1
                // "Success" with an encrypted "[]".
                return new CommonDataOut { Data = dsResult != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResult)) : null, StatusCode = dsResult != null ? 1 : 0, StatusMessage = dsResult != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>GetIncidentSubTypeMaster</summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentSubTypeMaster()
        {
            try
            {
                IncidentSubTypeMaster incidentSubTypeMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    incidentSubTypeMaster = JsonConvert.DeserializeObject<IncidentSubTypeMaster>(body.ToString());
                }

                // The record is looked up by the Id and OrgId taken from the body, and the result
                // replaces the request object. A null result gives StatusCode 0 and no Data.
                incidentSubTypeMaster = await IncidentSubTypeDA.GetIncidentSubTypeMaster(incidentSubTypeMaster.Id, (int)incidentSubTypeMaster.OrgId);
                return new CommonDataOut { Data = incidentSubTypeMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(incidentSubTypeMaster)) : null, StatusCode = incidentSubTypeMaster != null ? 1 : 0, StatusMessage = incidentSubTypeMaster != null ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>CreateorUpdateIncidentSubTypeMaster</summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateIncidentSubTypeMaster()
        {
            try
            {
                IncidentSubTypeMaster IncidentSubTypeMaster;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    IncidentSubTypeMaster = JsonConvert.DeserializeObject<IncidentSubTypeMaster>(body.ToString());
                }

                bool isRecordReferred = false;
                // The reference check runs only for an existing record (Id above 0) that is being
                // set obsolete. New records, and updates that keep the record active, skip it.
                if (IncidentSubTypeMaster.Id > 0 && IncidentSubTypeMaster.IsObsolete == true)
                {
                    isRecordReferred = await CommonFunction.IsReferedInTransaction(IncidentSubTypeMaster.Id, TableEnum.sSafety_tIncidentSubTypeMaster, true);

                    if (isRecordReferred)
                    {
                        // -104 is both the StatusCode and the encrypted Data, and the save is not
                        // attempted.
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)), StatusCode = -104, StatusMessage = "Record referred cannot be InActive" };
                    }
                }

                // The same call handles both create and update, and IncidentSubTypeDB decides
                // which by the record it receives.
                Tuple<int, string> response = await IncidentSubTypeDA.CreateorUpdateIncidentSubTypeMaster(IncidentSubTypeMaster);
                // Item1 of the database reply becomes both the StatusCode and the encrypted Data,
                // with Item2 as the message, so IncidentSubTypeDB defines what each code means.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response.Item1)), StatusCode = response.Item1, StatusMessage = response.Item2 };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>DeleteIncidentSubTypeMaster</summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteIncidentSubTypeMaster()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    IncidentSubTypeMaster _IncidentSubTypeMaster = JsonConvert.DeserializeObject<IncidentSubTypeMaster>(body.ToString());

                    // Unlike updates, a delete always checks references, whatever IsObsolete
                    // holds.
                    bool isRecordReferred = await CommonFunction.IsReferedInTransaction(_IncidentSubTypeMaster.Id, TableEnum.sSafety_tIncidentSubTypeMaster, true);

                    if (!isRecordReferred)
                    {
                        // The delete uses only the Id and OrgId from the body, with OrgId cast to
                        // int as in the single-record lookup.
                        Tuple<int, string> response = await IncidentSubTypeDA.DeleteIncidentSubTypeMaster(_IncidentSubTypeMaster.Id, (int)_IncidentSubTypeMaster.OrgId);
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response.Item1)), StatusCode = response.Item1, StatusMessage = response.Item2 };
                    }
                    else if (isRecordReferred)
                    {
                        // A referred record is refused with StatusCode 0 while Data carries an
                        // encrypted -103. A caller that needs to tell this case apart from other
                        // failures must read Data.
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)), StatusCode = 0, StatusMessage = "Referral record Cannot be Deleted" };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This line is reached only after an exception, because the two branches above cover
            // both outcomes of the reference check.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }
        #endregion
    }
}
