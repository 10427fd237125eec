/*
 * Serves the OPD screens' search, dropdown, autocomplete, custom-report and blank-tab requests
 * over HTTP POST, each answered from the database of the caller's organisation. The constructor
 * picks that organisation's connection settings once per request, and every data-access object
 * below is built from them on demand. Most actions follow one path: read the raw body, deserialize
 * it, overwrite the org-specific fields from the session, query, then serialize the result and
 * pass it through Common.EncryptAPIData_unicode. Paged actions first turn the grid's AjaxPostModel
 * into page, sort and search fields. Exceptions are logged with Serilog and become a status-0
 * reply or a null result.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;


using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

using LordeFen.Portal.Portal.Entity;
using ILogger = Serilog.ILogger;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using static LordeFen.Core.Common.Common;
using Quartz.Logging;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Framework;
using Microsoft.Azure.Storage.Blob;
using LordeFen.Infrastructure.Helper;

using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Http;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a valid JWT bearer token and is reached at api/v{version}/OPD/{action
    /// name}; all actions here accept POST only.
    /// </summary>
    [ApiVersion(1.0)]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2,5,4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class OPDController : ControllerBase
    {
        /// <summary>
        /// Settings for the organisation resolved in the constructor; every ExaminationDB, clConn,
        /// OPDDB and DeleteHelper made in this controller is built from this one value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Two IConfiguration parameters are injected, and only the one named Configuration is
        /// stored here and passed to the connection lookup.
        /// </summary>
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettingsProperties;

        public OPDController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties, IConfiguration Configuration)
        {
            _Configuration = Configuration;
            // Each request picks its connection string from the signed-in user's org, or else the
            // OrgId header. Controllers are created per request, so this runs every time. Without a
            // session, Int32.Parse throws when the header is missing or not a whole number, and the
            // request then fails before any action's own error handling runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        /// <summary>
        /// Each read of this property builds a new ExaminationDB, so no state carries over from one
        /// call to the next, even within one action.
        /// </summary>
        private ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(strConnectionString, appSettingsProperties); }
        }

        /// <summary>
        /// Returns a fresh clConn on every read. In GetNames, for example, each GetSqlParam call
        /// and the ExecuteSQLAsync call each run on their own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Like the two properties above, this builds a new OPDDB for each access.
        /// </summary>
        public OPDDB OPDServiceObj
        {
            get { return new OPDDB(strConnectionString); }
        }
        /// <summary>
        /// Reads the body as plain OpdEntity JSON and passes it to
        /// OPDDB.FunctionDropDownListChanged. StatusCode is 1 only when the list has at least one
        /// item. A null list throws on Count and ends in the generic failure reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFunctionDropDownListChanged()
        {
            try
            {
                string encryptReqObj;
                // Disposing the StreamReader also closes Request.Body, so the body is read exactly
                // once, here, and nothing later in the action can read it again.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                // The text is deserialized as it stands. A body of the literal null gives a null
                // entity, which the data call then receives.
                var OpdEntity = JsonConvert.DeserializeObject<OpdEntity>(encryptReqObj);
                var resultList = await OPDServiceObj.FunctionDropDownListChanged(OpdEntity);
                // An empty list is still serialized into Data, so the client gets an encoded empty
                // array along with StatusCode 0 and "No record found!!!".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList.Count > 0 ? 1 : 0,
                    StatusMessage = resultList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller always gets an HTTP success
                // reply whose StatusCode 0 and "Please try again" carry the failure, with no Data.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        /// <summary>
        /// Same flow as GetFunctionDropDownListChanged, but the entity goes to
        /// OPDDB.PatientDropDownListChanged. Success again needs a non-empty list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientDropDownListChanged()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var OpdEntity = JsonConvert.DeserializeObject<OpdEntity>(encryptReqObj);
                var resultList = await OPDServiceObj.PatientDropDownListChanged(OpdEntity);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList.Count > 0 ? 1 : 0,
                    StatusMessage = resultList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        /// <summary>
        /// Runs the unpaged OPD search. The client's Examination object is trusted only for its
        /// filters; the store location and SetupId are replaced from the session.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchEmployeeMaster()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var ExaminationSearchObject = JsonConvert.DeserializeObject<Examination>(encryptReqObj);
                // The user setting is converted with Convert.ToBoolean. A missing value gives
                // false, "true" or "True" gives true, and any other text throws FormatException,
                // which the catch below turns into the failure reply.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    // When the flag is on, any location the client sent is overwritten, so results
                    // are limited to the signed-in user's store location.
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                // SetupId is always set from the session org and SetupId.OPDSearch, so a client
                // value never reaches the query. With no session profile this line throws and ends
                // in the catch.
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                var resultList = await _ExaminationDB.GetOPDSearchHistoryList(ExaminationSearchObject);
                // Here success needs only a non-null list, so an empty result still reports
                // StatusCode 1 and "Success", unlike the dropdown actions above.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList != null ? 1 : 0,
                    StatusMessage = resultList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Unlike the dropdown failures, this reply still fills Data, with a serialized empty
            // string run through the same encoding.
            return new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        /// <summary>
        /// Paged form of GetSearchEmployeeMaster for a server-side data grid. It returns an
        /// anonymous object in the grid's draw/records format instead of CommonDataOut.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> GetSearchEmployeeMasterWithPagination()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                var ExaminationSearchObject = JsonConvert.DeserializeObject<Examination>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);

                // When AjaxPostModel is absent, the paging, sort and search fields keep whatever
                // values came in the body.
                if (ExaminationSearchObject.AjaxPostModel != null)
                {
                    // Only the first sort entry is used. An empty order array throws here and the
                    // action returns null.
                    string orderDir = ExaminationSearchObject.AjaxPostModel.order[0].dir;
                    // order[0].column is an index into the columns array, and the name of that
                    // column becomes the sort key.
                    string orderBy = ExaminationSearchObject.AjaxPostModel.columns[ExaminationSearchObject.AjaxPostModel.order[0].column].name;
                    // The sort column changes only when both the direction and the column name are
                    // present.
                    if (orderDir != null && orderBy != null)
                    {
                        ExaminationSearchObject.SortColumnName = Convert.ToString(orderBy);
                    }
                    // Only the exact text "asc" sets ascending. Any other value, including "ASC"
                    // or null, leaves IsAscendingOrder as it was deserialized.
                    if (orderDir == "asc")
                    {
                        ExaminationSearchObject.IsAscendingOrder = true;
                    }

                    // The grid's length, the number of rows asked for, becomes the page size.
                    ExaminationSearchObject.PageSize = Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.length);
                    // Turns the grid's zero-based row offset into a one-based page number. For
                    // example, start 20 with length 10 gives 20/10 + 1 = 3, and start 0 always
                    // gives page 1 before any division.
                    ExaminationSearchObject.PageNumber = ExaminationSearchObject.AjaxPostModel.start == 0 ? 1 : (Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.start / ExaminationSearchObject.AjaxPostModel.length + 1));
                    // A null search object throws here, so the grid must always send search, even
                    // with an empty value.
                    ExaminationSearchObject.GlobalSearch = ExaminationSearchObject.AjaxPostModel.search.value;
                }
                var resultList = await _ExaminationDB.GetOPDSearchHistoryListWithPagination(ExaminationSearchObject);

                // The total row count is read from RecordCount on the first returned row. A null
                // or empty result gives 0.
                var totalCount = resultList != null && resultList.FirstOrDefault() != null ? resultList.FirstOrDefault().RecordCount : 0;
                
                // The field names follow the DataTables server-side reply. draw echoes the
                // request's counter, and the same total is sent as both recordsTotal and
                // recordsFiltered. data is the encoded string, not a JSON array.
                return new
                {
                    draw = ExaminationSearchObject.AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = totalCount,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On any exception the action returns null, which ASP.NET Core by default sends as 204
            // No Content.
            return null;
        }


        /// <summary>
        /// Get the OPD Archive History List With Pagination
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<dynamic> GetOPDArchiveHistoryListWithPagination()
        {
            // Same sequence as GetSearchEmployeeMasterWithPagination: session overrides, then
            // grid-to-paging mapping, then the count and reply shape. Only the archive data call
            // differs.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                var ExaminationSearchObject = JsonConvert.DeserializeObject<Examination>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);

                if (ExaminationSearchObject.AjaxPostModel != null)
                {
                    string orderDir = ExaminationSearchObject.AjaxPostModel.order[0].dir;
                    string orderBy = ExaminationSearchObject.AjaxPostModel.columns[ExaminationSearchObject.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && orderBy != null)
                    {
                        ExaminationSearchObject.SortColumnName = Convert.ToString(orderBy);
                    }
                    if (orderDir == "asc")
                    {
                        ExaminationSearchObject.IsAscendingOrder = true;
                    }

                    ExaminationSearchObject.PageSize = Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.length);
                    ExaminationSearchObject.PageNumber = ExaminationSearchObject.AjaxPostModel.start == 0 ? 1 : (Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.start / ExaminationSearchObject.AjaxPostModel.length + 1));
                    ExaminationSearchObject.GlobalSearch = ExaminationSearchObject.AjaxPostModel.search.value;
                }
                // The archive query is the only step that differs from the live paged search.
                var resultList = await _ExaminationDB.GetOPDArchiveHistoryListWithPagination(ExaminationSearchObject);

                var totalCount = resultList != null && resultList.FirstOrDefault() != null ? resultList.FirstOrDefault().RecordCount : 0;

                return new
                {
                    draw = ExaminationSearchObject.AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = totalCount,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Get List of OPD Search History Custom 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDSearchHistoryCustomList()
        {
            // Unpaged search over OPDCustomSearch. It applies the same session overrides as the
            // Examination searches, and success needs only a non-null list.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                // The body is bound to OPDCustomSearch, which carries the same location, SetupId
                // and paging fields the Examination searches use.
                var ExaminationSearchObject = JsonConvert.DeserializeObject<OPDCustomSearch>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                var resultList = await _ExaminationDB.GetOPDSearchHistoryCustomList(ExaminationSearchObject);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList != null ? 1 : 0,
                    StatusMessage = resultList != null ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Get List of OPD Search History Custom With Datatable
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<dynamic> GetOPDSearchHistoryCustomListWithPage()
        {
            // Paged form of GetOPDSearchHistoryCustomList, with the same grid mapping and reply
            // shape as the other paged searches.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var ExaminationSearchObject = JsonConvert.DeserializeObject<OPDCustomSearch>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);

                if (ExaminationSearchObject.AjaxPostModel != null)
                {
                    string orderDir = ExaminationSearchObject.AjaxPostModel.order[0].dir;
                    string orderBy = ExaminationSearchObject.AjaxPostModel.columns[ExaminationSearchObject.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && orderBy != null)
                    {
                        ExaminationSearchObject.SortColumnName = Convert.ToString(orderBy);
                    }
                    if (orderDir == "asc")
                    {
                        ExaminationSearchObject.IsAscendingOrder = true;
                    }

                    ExaminationSearchObject.PageSize = Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.length);
                    ExaminationSearchObject.PageNumber = ExaminationSearchObject.AjaxPostModel.start == 0 ? 1 : (Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.start / ExaminationSearchObject.AjaxPostModel.length + 1));
                    ExaminationSearchObject.GlobalSearch = ExaminationSearchObject.AjaxPostModel.search.value;
                }
                // RecordCount on the first row of this result gives the grid's totals below.
                var resultList = await _ExaminationDB.GetOPDSearchHistoryCustomListWithPage(ExaminationSearchObject);

                var totalCount = resultList != null && resultList.FirstOrDefault() != null ? resultList.FirstOrDefault().RecordCount : 0;

                return new
                {
                    draw = ExaminationSearchObject.AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = totalCount,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Generate autocomplete list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetNames()
        {
            // Declared outside the try and set only after the query, so a failure before the cast
            // leaves it null. The catch then returns the generic reply without using it.
            List<object> AutoCompleteList = null;
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                // The body must be a flat JSON object of string values. A missing "ContextKey"
                // entry throws KeyNotFoundException and ends in the generic failure reply.
                Dictionary<String, string> _conditions = JsonConvert.DeserializeObject<Dictionary<String, string>>(encryptReqObj);

                // The autocomplete procedure receives the typed text as @rContextKey, a fixed @rf
                // of 1, and the org and store location taken from the session, not from the
                // client.
                var cmd = "sCommon.pAutoCompleteopdsearchGet";
                var parmObj = new SqlParameter[]
{
                    clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, _conditions["ContextKey"]),
                    clConnObj.GetSqlParam("@rf", SqlDbType.Int, 1),
                    clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId)
};
           
                var list = await clConnObj.ExecuteSQLAsync<dynamic>(cmd, CommandType.StoredProcedure, parmObj);
                // The hard cast needs the returned sequence to be a List<object> at run time (a
                // List<dynamic> is one). Any other type throws InvalidCastException and lands in
                // the catch.
                AutoCompleteList = (List<object>)list;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AutoCompleteList)),
                    StatusCode = AutoCompleteList != null ? 1 : 0,
                    StatusMessage = AutoCompleteList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }


        [HttpPost]
        public async Task<CommonDataOut> GetWellnessCoachList()
        {
            // Same request and parameter set as GetNames, sent to the wellness coach list
            // procedure instead. Success again needs only a non-null list.
            List<object> WellnessCouchList = null;
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                Dictionary<String, string> _conditions = JsonConvert.DeserializeObject<Dictionary<String, string>>(encryptReqObj);

                // The same four parameters as the autocomplete call are passed, including the
                // fixed @rf of 1.
                var cmd = "[sWellness].[pGetWellnessCoachList]";
                var parmObj = new SqlParameter[]
{
                    clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, _conditions["ContextKey"]),
                    clConnObj.GetSqlParam("@rf", SqlDbType.Int, 1),
                    clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId)
};

                var list = await clConnObj.ExecuteSQLAsync<dynamic>(cmd, CommandType.StoredProcedure, parmObj);
                WellnessCouchList = (List<object>)list;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessCouchList)),
                    StatusCode = WellnessCouchList != null ? 1 : 0,
                    StatusMessage = WellnessCouchList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Get List of OPD Search History Custom With Pagination
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<dynamic> GetOPDSearchHistoryCustomWithDatatableList()
        {
            // Paged custom search. It maps the grid fields before the session overrides, unlike
            // the other paged actions. The two steps write different fields, so their order does
            // not change the query.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                var ExaminationSearchObject = JsonConvert.DeserializeObject<OPDCustomSearch>(encryptReqObj);
                if (ExaminationSearchObject.AjaxPostModel != null)
                {
                    string orderDir = ExaminationSearchObject.AjaxPostModel.order[0].dir;
                    string orderBy = ExaminationSearchObject.AjaxPostModel.columns[ExaminationSearchObject.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && orderBy != null)
                    {
                        ExaminationSearchObject.SortColumnName = Convert.ToString(orderBy);
                    }
                    if (orderDir == "asc")
                    {
                        ExaminationSearchObject.IsAscendingOrder = true;
                    }

                    ExaminationSearchObject.PageSize = Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.length);
                    ExaminationSearchObject.PageNumber = ExaminationSearchObject.AjaxPostModel.start == 0 ? 1 : (Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.start / ExaminationSearchObject.AjaxPostModel.length + 1));
                    ExaminationSearchObject.GlobalSearch = ExaminationSearchObject.AjaxPostModel.search.value;
                }
                // This is the same location filter as in the other searches, applied after the
                // paging fields are set.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                // This pagination-specific query feeds the grid totals computed just below.
                var resultList = await _ExaminationDB.GetOPDSearchHistoryCustomListWithPagination(ExaminationSearchObject);

                var totalCount = resultList != null && resultList.FirstOrDefault() != null ? resultList.FirstOrDefault().RecordCount : 0;


                return new
                {
                    draw = ExaminationSearchObject.AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = totalCount,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// BindFeildList
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindFeildList()
        {
            // Loads the field definitions for one column type and returns them as a list of
            // OPDBlankTab rows.
            try
            {
                // The body must be a JSON string literal, such as "5" with its quotes. Any other
                // JSON type makes the deserialize call below throw.
                string encryptReqObj, OPDBlankTabObject = string.Empty; ;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                // The string.Empty set above is always replaced here, before the value is used.
                OPDBlankTabObject = JsonConvert.DeserializeObject<string>(encryptReqObj);
                var cmd = "[sExamination].[pBindFeildList]";

                var parmObj = new SqlParameter[]
{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
            clConnObj.GetSqlParam("@rColumnType", SqlDbType.NVarChar, OPDBlankTabObject),
};

                // Each result row is mapped onto an OPDBlankTab.
                var list = await clConnObj.ExecuteSQLAsync<OPDBlankTab>(cmd, CommandType.StoredProcedure, parmObj);

                var resultList = list.ToList();
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList.Count > 0 ? 1 : 0,
                    StatusMessage = resultList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Generate the OPD Custom Report
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<dynamic> GetOPDGenerateReport()
        {
            // Builds a custom OPD report as a DataTable, puts its columns in the order the client
            // asked for, and returns the encoded table wrapped in Ok.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var ExaminationSearchObject = JsonConvert.DeserializeObject<OPDCustomSearch>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                // For pivot output the report name is cleared before the query, so any name the
                // client sent is not passed on.
                if (ExaminationSearchObject.IsGeneratePivot)
                {
                    ExaminationSearchObject.ReportName = "";
                }
                
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                // The call returns a DataSet, but only the first table is used. A set with no
                // tables throws and the action returns null.
                var ds = await _ExaminationDB.GetOPDGenerateReport(ExaminationSearchObject);
                var resultList = ds.Tables[0];
                // Reordering changes the table in place before serialization, so the JSON columns
                // come out in ColumnName order.
                ReorderColumns(resultList, ExaminationSearchObject.ColumnName);
                var ResultOPDCustomReport = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList));
                // Unlike most actions, the reply is wrapped in Ok. Success depends on the table's
                // row count.
                return Ok(new CommonDataOut()
                {
                    Data = ResultOPDCustomReport,
                    StatusCode = resultList.Rows.Count > 0 ? 1 : 0,
                    StatusMessage = resultList.Rows.Count > 0 ? "Success" : "No record found!!!"
                });

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Moves each named column, in list order, to the position of its index. For example, with
        /// columns A,B,C,D and "C, A", C goes to 0 and A to 1, giving C,A,B,D. Unnamed columns keep
        /// their relative order after them.
        /// </summary>
        private void ReorderColumns(DataTable dt, string columnOrder)
        {
            // Empty entries are dropped, so ",," moves nothing. A null columnOrder throws here,
            // and the caller's catch turns that into a null response.
            var columns = columnOrder.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < columns.Length; i++)
            {
                var colName = columns[i].Trim();
                // Unknown names are skipped but still use up their index. With "X,C", C is placed
                // at ordinal 1, not 0.
                if (dt.Columns.Contains(colName))
                {
                    // SetOrdinal throws if i is past the last column. That can happen when skipped
                    // names push a later index out of range; the caller's catch then returns null.
                    dt.Columns[colName].SetOrdinal(i);
                }
            }
        }

        /// <summary>
        /// Reads no request body. It lists the saved custom OPD reports for the signed-in user and
        /// org, and returns CommonDataOut rather than the grid reply shape.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> GetOPDSearchReportListWithDatatableList()
        {

            try
            {
                var cmd = "sExamination.pOPDCustomReportListGet";
                // Both ids come from the session and are passed as strings, although the
                // parameters are typed BigInt and Int.
                var parmObj = new SqlParameter[]
                {
        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                };


                var list = await clConnObj.ExecuteSQLAsync<OPDReportlist>(cmd, CommandType.StoredProcedure, parmObj);
                var PatientBillPaymentWithAdditionalInfo = list;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PatientBillPaymentWithAdditionalInfo)),
                    StatusCode = PatientBillPaymentWithAdditionalInfo.Count() > 0 ? 1 : 0,
                    StatusMessage = PatientBillPaymentWithAdditionalInfo.Count() > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Deletes one saved custom report by the Id in the body, through DeleteHelper against the
        /// sExamination.tOPDCustomSearch table for the session org.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> DeleteOPDSearchReport()
        {
            try
            {
                long V_DeleteId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string encryptReqObj = await sr.ReadToEndAsync();
                    // The body is parsed as a JSON object, and its Id property is converted to a
                    // long.
                    dynamic jsonobj = JObject.Parse(encryptReqObj);
                    V_DeleteId = Convert.ToInt64(jsonobj["Id"]);
                }

                DeleteHelper _obj = new DeleteHelper(strConnectionString);
                DeleteInfo objDeleteInfo = new DeleteInfo();
                // Only a positive id reaches DeleteRecord. For zero or a negative id, the reply is
                // built from an empty DeleteInfo.
                if (V_DeleteId > 0)
                {
                    var _objDeleteInfo = await _obj.DeleteRecord(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, V_DeleteId, "sExamination.tOPDCustomSearch");
                    objDeleteInfo = _objDeleteInfo;
                }

                // StatusId is sent back as the status code, and the message is "Success" only when
                // it is above 1, so 0 and 1 both read "Fail".
                int StatusCode = Convert.ToInt32(objDeleteInfo.StatusId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objDeleteInfo)),
                    StatusCode = StatusCode,
                    StatusMessage = StatusCode > 1 ? "Success" : "Fail"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                Data = null,
                StatusCode = 0,
                StatusMessage = "Fail"
            };
        }

        /// <summary>
        /// Same flow and status rules as GetSearchEmployeeMaster, run against the archive history
        /// list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchEmployeeArchiveMaster()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var ExaminationSearchObject = JsonConvert.DeserializeObject<Examination>(encryptReqObj);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                var resultList = await _ExaminationDB.GetOPDSearchHistoryArchiveList(ExaminationSearchObject);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList != null ? 1 : 0,
                    StatusMessage = resultList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Get List of OPD Archive Search History Custom With Pagination
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<dynamic> GetOPDSearchArchiveHistoryCustomWithDatatableList()
        {
            // Archive version of GetOPDSearchHistoryCustomWithDatatableList, with the same order
            // of steps and the same reply shape.
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }
                var ExaminationSearchObject = JsonConvert.DeserializeObject<OPDCustomSearch>(encryptReqObj);
                if (ExaminationSearchObject.AjaxPostModel != null)
                {
                    string orderDir = ExaminationSearchObject.AjaxPostModel.order[0].dir;
                    string orderBy = ExaminationSearchObject.AjaxPostModel.columns[ExaminationSearchObject.AjaxPostModel.order[0].column].name;
                    if (orderDir != null && orderBy != null)
                    {
                        ExaminationSearchObject.SortColumnName = Convert.ToString(orderBy);
                    }
                    if (orderDir == "asc")
                    {
                        ExaminationSearchObject.IsAscendingOrder = true;
                    }

                    ExaminationSearchObject.PageSize = Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.length);
                    ExaminationSearchObject.PageNumber = ExaminationSearchObject.AjaxPostModel.start == 0 ? 1 : (Convert.ToInt32(ExaminationSearchObject.AjaxPostModel.start / ExaminationSearchObject.AjaxPostModel.length + 1));
                    ExaminationSearchObject.GlobalSearch = ExaminationSearchObject.AjaxPostModel.search.value;
                }
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    ExaminationSearchObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                ExaminationSearchObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (int)SetupId.OPDSearch);
                // Only this archive query differs from the live custom paged search.
                var resultList = await _ExaminationDB.GetOPDArchiveSearchHistoryCustomListWithPagination(ExaminationSearchObject);

                var totalCount = resultList != null && resultList.FirstOrDefault() != null ? resultList.FirstOrDefault().RecordCount : 0;

                return new
                {
                    draw = ExaminationSearchObject.AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = totalCount,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Check List
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CheckFeildList()
        {
            // Returns the fields for a column type as SelectListItem values, running a stored
            // query text rather than a procedure.
            try
            {
                // The starting "10" is always overwritten by the deserialized body before the
                // query, so it is never sent.
                string encryptReqObj, OPDBlankTabObject = "10";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                OPDBlankTabObject = JsonConvert.DeserializeObject<string>(encryptReqObj);
                // The command text comes from the OPDControllerQueryList.bindCheckFeildList
                // constant and runs as CommandType.Text, with the same two parameters as
                // BindFeildList.
                var cmd = LordeFen.Core.Queries.OPDControllerQueryList.bindCheckFeildList;
                var parmObj = new SqlParameter[]
{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
            clConnObj.GetSqlParam("@rColumnType", SqlDbType.NVarChar, OPDBlankTabObject),
};

                var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmd, CommandType.Text, parmObj);
                var resultList = list.ToList();
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultList)),
                    StatusCode = resultList.Count > 0 ? 1 : 0,
                    StatusMessage = resultList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }



        /// <summary>
        /// Saves one blank-tab value built from the body's OPDBlankTab JSON through ExaminationDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateAddBlankTabValue()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var OPDBlankTabObject = JsonConvert.DeserializeObject<OPDBlankTab>(encryptReqObj.ToString());
                // The tuple's first item is a status code, sent both as Data and as StatusCode;
                // the second item is the message shown to the client.
                var response = await _ExaminationDB.CreateorUpdateAddBlankTabValue(OPDBlankTabObject);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response.Item1)),
                    StatusCode = response.Item1,
                    StatusMessage = response.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Failures here use a different message from the search actions, and carry no Data.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            };
        }

        /// <summary>
        /// Deletes one blank-tab value. Only OPDCustomColumnsBlankID is used from the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteAddBlankTabValue()
        {
            try
            {
                string encryptReqObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    encryptReqObj = await sr.ReadToEndAsync();
                }

                var OPDBlankTabObject = JsonConvert.DeserializeObject<OPDBlankTab>(encryptReqObj.ToString());
                // The org comes from the session and is passed as a string. The reply copies the
                // returned status code and message the same way the save action does.
                var response = await _ExaminationDB.DeleteAddBlankTabValue(OPDBlankTabObject.OPDCustomColumnsBlankID, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response.Item1)),
                    StatusCode = response.Item1,
                    StatusMessage = response.Item2
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            };
        }

    }
}
