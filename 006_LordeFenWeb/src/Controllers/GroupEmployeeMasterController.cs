/*
 * Serves versioned, bearer-authenticated POST endpoints that create, update, list, fetch and
 * delete group employee master records through GroupEmployeeMasterDB. Replies are CommonDataOut
 * objects whose Data is JSON encrypted by Common.EncryptAPIData_unicode and whose StatusCode
 * mostly comes from ReturnType values. The constructor fixes the connection string for the
 * request, using the session user profile's organization whenever a profile exists. It also copies
 * the profile's organization, store location and user ids into public fields. Create/update and
 * delete first check whether the record is referenced elsewhere and refuse to deactivate or delete
 * it if so, and exceptions inside the actions are logged and returned as a Failure status.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.CommunicationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [DecryptAPIRequest(2, 5, 4)]
    public class GroupEmployeeMasterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// A second AppSettings options instance, handed to GroupEmployeeMasterDB together with
        /// appSettingsProperties.
        /// </summary>
        public IOptions<AppSettings> Options { get; }
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment hostingEnvironment;
        /// <summary>
        /// Per-request copies of the signed-in user's organization, store location and user ids,
        /// set from the session profile in the constructor.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        public GroupEmployeeMasterController(IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment hostingEnvironment, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options)
        {
            _context = context;
            _Configuration = configuration;
            appSettingsProperties = _appSettingsProperties;
            Options = options;
            this.hostingEnvironment = hostingEnvironment;
            // The OrgId header picks the database only when it is non-empty and no session profile
            // exists; whenever a profile is present its OrgId is used, so for a signed-in user the
            // header has no effect on the chosen connection string.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            // Without a profile the three id fields keep their default of 0.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }

        }
        public GroupEmployeeMasterDB _GroupEmployeeMasterDB
        {
            // Built anew on each access from the connection string chosen in the constructor, so
            // no data-layer state carries between calls.
            get { return new GroupEmployeeMasterDB(strConnectionString, appSettingsProperties, Options, _Configuration); }
        }
        public CommonFunction CommonFunction
        {
            // Also recreated on every read; here it serves the reference check made before a
            // record is deactivated.
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }

        #region Create/Update GroupEmployeeMaster
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateGroupEmployeeMaster()
        {
            try
            {
                GroupEmployeeMaster GroupEmployeeMasterObj;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var RequestData = await reader.ReadToEndAsync();
                    // The body must be GroupEmployeeMaster JSON; a parse error goes to the catch
                    // and yields the Failure reply.
                    GroupEmployeeMasterObj = JsonConvert.DeserializeObject<GroupEmployeeMaster>(RequestData.ToString());
                }
                int CreateorUpdateResult = 0;
                string statusmgs = string.Empty;
                bool Reff = false;

                // The reference check runs only when an existing record (Id above 0) is being
                // marked obsolete; new records and updates that keep the record active skip it.
                if (GroupEmployeeMasterObj.Id > 0 && GroupEmployeeMasterObj.IsObsolete == true)
                {
                    // A record still referred to from transactions of the group employee master
                    // table cannot be made inactive, so the method returns ObsoleteAssociate here
                    // and nothing is saved.
                    Reff = await CommonFunction.IsReferedInTransaction(GroupEmployeeMasterObj.Id, Core.Framework.DatabaseBE.TableEnum.sSupport_tGroupEmployeeMaster, true);
                    if (Reff)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ReturnType.ObsoleteAssociate)),
                            StatusCode = (int)ReturnType.ObsoleteAssociate,
                            StatusMessage = "Record referred cannot be InActive"
                        };
                    }
                }

                // The data layer returns a positive id on success or a non-positive code, which
                // the branches below turn into a status and message: -103 and -101 have their own
                // messages, everything else is an error.
                var CreatedOrUpdated = await _GroupEmployeeMasterDB.CreateorUpdateGroupEmployeeMaster(GroupEmployeeMasterObj);
                if (CreatedOrUpdated > 0)
                {
                    // Source rows are saved only after the master save succeeds, because each one
                    // needs the master's id.
                    if (GroupEmployeeMasterObj.GroupEmployeeSourceList != null && GroupEmployeeMasterObj.GroupEmployeeSourceList.Count > 0)
                    {
                        var result = GroupEmployeeMasterObj.GroupEmployeeSourceList;
                        foreach (var gd in result)
                        {
                            // Each source row is stamped with the returned id, so a new master
                            // sent with Id 0 that comes back as 57 has every one of its source
                            // rows linked to 57.
                            gd.GroupEmployeeMasterId = CreatedOrUpdated;
                        }

                        // The result of saving the sources is not examined, so the reply's status
                        // depends only on the master save.
                        await _GroupEmployeeMasterDB.CreateorUpdateGroupEmployeeMasterAssignmentSource(result, GroupEmployeeMasterObj.Title, GroupEmployeeMasterObj.OrgId);
                    }

                    // The message is chosen from the Id sent in the request, not the returned one:
                    // an Id of 0 or below means the record was new.
                    if (GroupEmployeeMasterObj.Id <= 0)
                    {
                        statusmgs = "Saved Successfully";
                    }
                    else
                    {
                        statusmgs = "Updated Successfully";
                    }

                    CreateorUpdateResult = (int)ReturnType.Success;
                }
                else if (CreatedOrUpdated == -103)
                {
                    // Code -103 is mapped to DataNotFound.
                    CreateorUpdateResult = (int)ReturnType.DataNotFound;
                    statusmgs = "No record found!!!";
                }
                else if (CreatedOrUpdated == -101)
                {
                    // A duplicate title returns status 0 rather than a ReturnType value, paired
                    // with the title message.
                    CreateorUpdateResult = 0;
                    statusmgs = "Title already exist";

                }
                else
                {
                    // Any other non-positive code is reported as ReturnType.Error, worded by
                    // whether the request was a save or an update.
                    if (GroupEmployeeMasterObj.Id <= 0)
                    {
                        statusmgs = "Error in Saving";
                    }
                    else
                    {
                        statusmgs = "Error in Updation";
                    }
                    CreateorUpdateResult = (int)ReturnType.Error;
                }

                // Data always carries the raw value from the data layer, an id or a negative code,
                // while StatusCode carries the mapped status.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CreatedOrUpdated)),
                    StatusCode = CreateorUpdateResult,
                    StatusMessage = statusmgs
                };

            }
            catch (Exception ex)
            {
                // Any exception in the action, including malformed JSON, ends in the Failure reply
                // below with no Data.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = (int)ReturnType.Failure,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion
        #region GroupEmployeeMasterList
        [HttpPost]
        public async Task<CommonDataOut> GetGroupEmployeeMasterList()
        {
            try
            {
                GroupEmployeeMaster GroupEmployeeMasterObj;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var RequestData_GroupEmployeeMasterList = await reader.ReadToEndAsync();
                    GroupEmployeeMasterObj = JsonConvert.DeserializeObject<GroupEmployeeMaster>(RequestData_GroupEmployeeMasterList.ToString());
                }
                // The deserialized object acts as the filter for the list query.
                var GroupEmployeeMasterList = await _GroupEmployeeMasterDB.GetGroupEmployeeMasterList(GroupEmployeeMasterObj);
                // Data is sent only when the list is non-null and has at least one item; an empty
                // list yields DataNotFound with null Data.
                return new CommonDataOut
                {
                    Data = GroupEmployeeMasterList != null && GroupEmployeeMasterList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupEmployeeMasterList)) : null,
                    StatusCode = GroupEmployeeMasterList != null && GroupEmployeeMasterList.Count > 0 ? (int)ReturnType.Success : (int)ReturnType.DataNotFound,
                    StatusMessage = GroupEmployeeMasterList != null && GroupEmployeeMasterList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = (int)ReturnType.Failure,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion
        #region GroupEmployeeMasterList By Id
        [HttpPost]
        public async Task<CommonDataOut> GetGroupEmployeeMasterById()
        {
            try
            {
                GroupEmployeeMaster GroupEmployeeMasterObj;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var RequestData_GroupEmployeeMasterList = await reader.ReadToEndAsync();
                    GroupEmployeeMasterObj = JsonConvert.DeserializeObject<GroupEmployeeMaster>(RequestData_GroupEmployeeMasterList.ToString());
                }
                // A single record is expected here, so only a null result counts as not found.
                var GroupEmployeeMasterList = await _GroupEmployeeMasterDB.GetGroupEmployeeMasterById(GroupEmployeeMasterObj);
                return new CommonDataOut
                {
                    Data = GroupEmployeeMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GroupEmployeeMasterList)) : null,
                    StatusCode = GroupEmployeeMasterList != null ? (int)ReturnType.Success : (int)ReturnType.DataNotFound,
                    StatusMessage = GroupEmployeeMasterList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = (int)ReturnType.Failure,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion
        #region Delete GroupEmployeeMaster
        [HttpPost]
        public async Task<CommonDataOut> DeleteGroupEmployeeMaster()
        {
            try
            {
                GroupEmployeeMaster GroupEmployeeMasterObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var Request_DeleteGroupEmployeeMaster = await sr.ReadToEndAsync();
                    GroupEmployeeMasterObj = JsonConvert.DeserializeObject<GroupEmployeeMaster>(Request_DeleteGroupEmployeeMaster.ToString());
                }
                // The reference check runs before any delete, and a referenced record goes
                // straight to the ObsoleteAssociate reply below without calling the delete.
                var Reffered = await _GroupEmployeeMasterDB.IsReffered(GroupEmployeeMasterObj);
                if (Reffered == false)
                {
                    int result = 0;
                    string statusmgs = string.Empty;
                    var deleteresult = await _GroupEmployeeMasterDB.DeleteGroupEmployeeMaster(GroupEmployeeMasterObj);
                    result = deleteresult;
                    // A positive result is passed through unchanged as StatusCode rather than
                    // mapped to ReturnType.Success, so a data layer returning 1 and one returning
                    // 3 give different status codes, both with the Success message.
                    if (result > 0)
                    {
                        statusmgs = "Success";
                    }
                    else if (result == -101)
                    {
                        result = -101;
                        statusmgs = "No record found!!!";

                    }
                    else if (result == (int) ReturnType.ObsoleteAssociate)
                    {
                        // The data layer can report ObsoleteAssociate itself, which gets the same
                        // message as the pre-check refusal.
                        result = (int) ReturnType.ObsoleteAssociate;
                        statusmgs = "Referral record Cannot be Deleted";
                    }
                    else
                    {
                        // Any other code, such as 0, is normalised to ReturnType.Error.
                        result = (int)ReturnType.Error;
                        statusmgs = "Error in Deleting";
                    }

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = result,
                        StatusMessage = statusmgs
                    };

                }
                else
                {
                    // Reached when IsReffered finds the record in use; the delete is never
                    // attempted.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ReturnType.ObsoleteAssociate)),
                        StatusCode = (int)ReturnType.ObsoleteAssociate,
                        StatusMessage = "Referral record Cannot be Deleted"
                    };

                }

            }
            catch (Exception ex)
            {
                // Failures are logged and answered with ReturnType.Failure and no Data.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = (int)ReturnType.Failure,
                StatusMessage = "Request failure, please contact to system administrator."
            };
        }
        #endregion
    }
}
