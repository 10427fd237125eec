/*
 * Provides POST endpoints to search, list, read, create and delete provider master records. Each
 * action reads a ProviderMaster JSON body from the request stream, calls ProviderMasterDB, and
 * wraps the result, encrypted, in a CommonDataOut whose status follows row counts or the database
 * result. The constructor chooses the connection string per organization, and the three helper
 * properties build new data-access objects over it on every read. Creation refuses to deactivate a
 * referenced record, then inserts and may send a confirmation email through ProviderSetupWiseDB.
 * Deletion checks references before it deletes. Exceptions are logged and turned into an
 * exception-status envelope with no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Portal.Portal.Service;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Requires bearer authentication and is routed as api/v{version}/ProviderMaster/{action}.
    /// DecryptAPIRequest is applied with its four arguments as given.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Handed to ProviderSetupWiseDB, which is used for sending the confirmation email.
        /// </summary>
        public readonly IHttpContextAccessor _context;

        public ProviderMasterController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context,
                    IConfiguration configuration, ICache cache, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // The organization comes from the signed-in user's profile when one exists, otherwise
            // from the OrgId request header. If neither is present, the missing header casts to
            // null and int.Parse throws, so the controller is never created and no action runs.
            // For example, header 7 with no profile selects organization 7's connection string.
            this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.Cache = cache;
            _context = context;
            appSettingsProperties = _appSettingsProperties;
        }

        #region Object 
        /// <summary>
        /// Each of these properties builds a new object per read, all over the
        /// organization-specific connection string. ProviderSetupWiseDB also receives the app
        /// settings, the context accessor and the configuration.
        /// </summary>
        public ProviderMasterDB providerMasterDB => new ProviderMasterDB(this.strConnectionString);
        public CommonFunction commonFunction => new CommonFunction(this.strConnectionString, _Configuration);
        public ProviderSetupWiseDB _CommonProviderDB => new ProviderSetupWiseDB(this.strConnectionString, appSettingsProperties, _context, _Configuration);
        #endregion

        /// <summary>
        /// Search provider master grid data
        /// </summary>
        /// <returns>common data out as provider list</returns>
        [HttpPost]
        public async Task<CommonDataOut> SearchGridViewDataBind()
        {
            try
            {
                ProviderMaster ProviderMasterObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    ProviderMasterObj = JsonConvert.DeserializeObject<ProviderMaster>(data);
                }
                // Status follows the list count: an empty list still returns encrypted [] as data,
                // but with norows. A null list throws on Count and ends in the exception response.
                var providerMasterList = await providerMasterDB.BindProviderData(ProviderMasterObj);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(providerMasterList)),
                    StatusCode = providerMasterList.Count > 0 ? (int)RequestStatus.success : (int)RequestStatus.norows,
                    StatusMessage = providerMasterList.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Unlike the success paths, this envelope carries no Data, so clients must check
            // StatusCode before they decrypt.
            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Get Provider master drop down list
        /// </summary>
        /// <returns>common data out as Data set</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetProvidermasterDropDownList()
        {
            try
            {

                ProviderMaster ProviderMasterObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    ProviderMasterObj = JsonConvert.DeserializeObject<ProviderMaster>(data.ToString());
                }
                // Only IsObsolete is used from the body; all other fields are ignored. An empty
                // body deserializes to null, and reading the property then throws into the catch.
                bool IsObsolete = ProviderMasterObj.IsObsolete;
                DataSet ds = await providerMasterDB.GetProvidermasterDropDownList(IsObsolete);

                // Only the first table's row count decides the status, yet the whole DataSet, with
                // every table, is serialized and encrypted.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? (int)RequestStatus.success : (int)RequestStatus.norows,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Get State drop down list
        /// </summary>
        /// <returns>common data out as Data set</returns>
        [HttpPost]
        public async Task<CommonDataOut> getStateData()
        {
            try
            {

                ProviderMaster ProviderMasterObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    ProviderMasterObj = JsonConvert.DeserializeObject<ProviderMaster>(data.ToString());
                }
                bool IsObsolete = ProviderMasterObj.IsObsolete;
                // Both IsObsolete and CountryId from the body are passed to the state query; no
                // other fields are used.
                int CountryId = ProviderMasterObj.CountryId;
                DataSet ds = await providerMasterDB.getStateData(IsObsolete, CountryId);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? (int)RequestStatus.success : (int)RequestStatus.norows,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Create Provider Master 
        /// </summary>
        /// <returns>common data out </returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateProviderMaster()
        {
            // Created up front, then replaced by the deserialized body.
            ProviderMaster ProviderMaster = new ProviderMaster();
            try
            {

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();
                    ProviderMaster = JsonConvert.DeserializeObject<ProviderMaster>(data.ToString());
                }
                // Code Added to Prevent obsolete true when referred in Transaction table
                bool IsReferred = false;
                // Only an update (Id above 0) that sets IsObsolete is checked; new records, and
                // updates that keep a record active, skip the lookup. When the record is
                // referenced, the request stops with referenceError and nothing is written. The
                // Data carries that same status number.
                if (ProviderMaster.Id > 0 && ProviderMaster.IsObsolete == true)
                {
                    IsReferred = await commonFunction.IsReferedInTransaction(ProviderMaster.Id, TableEnum.select_providermaster, true);
                    if (IsReferred)
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)RequestStatus.referenceError)),
                            StatusCode = (int)RequestStatus.referenceError,
                            StatusMessage = $"Record referred cannot be InActive"
                        };
                }


                // A positive return is used as the stored provider's id. Zero or less maps to
                // norows with the No record found!!! message.
                var statusCode = await providerMasterDB.InsertProviderMaster(ProviderMaster);
                // Mail goes out only when the insert returned a positive id and the
                // Examination.AutoApproveProvider value converts to true. Text such as yes makes
                // Convert.ToBoolean throw, which lands in the catch after the insert has already
                // run.
                bool sendMail = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.AutoApproveProvider"));
                if (statusCode > 0 & sendMail)
                { 
                    ProviderMaster.IsConfirmByProvider = false; // when record craeted by user, we need to sen3d to provider to confirm
                    // The id from the insert is copied onto the object so the email refers to the
                    // stored record. The single record is wrapped in a list because SendEmail
                    // takes a list.
                    ProviderMaster.ProviderId = Convert.ToInt32(statusCode);
                    List<ProviderMaster> providerMasters = new List<ProviderMaster> { ProviderMaster };
                    var Save = await _CommonProviderDB.SendEmail(providerMasters, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                }
                // Data repeats the status number rather than returning the record.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode > 0 ? (int)RequestStatus.success : (int)RequestStatus.norows)),
                    StatusCode = statusCode > 0 ? (int)RequestStatus.success : (int)RequestStatus.norows,
                    StatusMessage = statusCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Get Provider Master data
        /// </summary>
        /// <returns>common data out as Data set</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetProviderMaster()
        {
            try
            {
                ProviderMaster ProviderMasterObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    ProviderMasterObj = JsonConvert.DeserializeObject<ProviderMaster>(data.ToString());
                }
                // Only Id is used from the body. Success depends on the first table being
                // non-null, not on its rows, so an id with no matching row still reports success
                // with an empty table.
                DataSet ds = await providerMasterDB.GetProviderMaster(ProviderMasterObj.Id);

                return new CommonDataOut
                {
                    Data = ds.Tables[0] != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0] != null ? (int)RequestStatus.success : (int)RequestStatus.norows,
                    StatusMessage = ds.Tables[0] != null ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // This failure message differs from the Please try again text returned by the earlier
            // actions.
            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }


        /// <summary>
        /// Delete Provider Master data
        /// </summary>
        /// <returns>common data out as Data set</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteProviderMaster()
        {
            try
            {
                ProviderMaster ProviderMaster;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    ProviderMaster = JsonConvert.DeserializeObject<ProviderMaster>(data.ToString());
                }
                // The reference check receives the whole deserialized object, and deletion runs
                // only when it returns false.
                var isreffered = await providerMasterDB.IsReffered(ProviderMaster);
                if (!isreffered)
                {
                    // Deletion uses Id and OrgId from the body. The returned pair supplies the
                    // status (Item1, cast to int) and the message (Item2), and Item1 is also
                    // serialized as the Data.
                    var result = await providerMasterDB.DeleteProviderMaster(ProviderMaster.Id, ProviderMaster.OrgId);

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                        StatusCode = (int)result.Item1,
                        StatusMessage = result.Item2
                    };
                }
                else
                {
                    // A referenced record is left untouched and gets referralError with no Data.
                    // This is a different status from the referenceError that CreateProviderMaster
                    // returns.
                    return new CommonDataOut
                    {
                        StatusCode = (int)RequestStatus.referralError,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
    }
}
