/*
 * Serves versioned POST endpoints that require a bearer token and feed a periodic examination
 * dashboard: round and setup-group dropdown lists, analytics for a chosen round, and a paged grid.
 * The constructor picks a connection string for the caller's organisation, and each action builds
 * a fresh ExaminationDB from it. Actions that take input read the request body themselves and
 * parse it as JSON. Each then makes one ExaminationDB call, serializes the result to JSON and
 * passes it through Common.EncryptAPIData_unicode. Any exception is logged and answered with
 * StatusCode 0 and "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PeriodicDashboardController : ControllerBase
    {

        /// <summary>
        /// Holds the connection string resolved for the caller's organisation in the constructor,
        /// not the one passed in by dependency injection.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettingsProperties;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        public PeriodicDashboardController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, IConfiguration configuration, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // The organisation comes from the session profile when one exists; otherwise the OrgId
            // header is parsed, and int.Parse throws if that header is absent or not numeric, so
            // the controller cannot be built.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        /// <summary>
        /// Creates a new ExaminationDB on every access; each action reads it once.
        /// </summary>
        public ExaminationDB examinationDB => new ExaminationDB(strConnectionString, appSettingsProperties);

        #region

        [HttpPost]
        public async Task<CommonDataOut> GetRoundList()
        {
            try
            {
                // Organisation and store location come from the session profile, not the request,
                // so a null profile throws here and ends in the "Please try again" reply.
                var _result = await examinationDB.FillDropDownList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                // Success is decided by the row count of the first table only, though the whole
                // DataSet is serialized; an empty first table gives null Data, StatusCode 0 and
                // "No record found!!!".
                return new CommonDataOut
                {
                    Data = _result.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_result)) : null,
                    StatusCode = _result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = _result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been caught and logged.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetOnChangeBindRoundData()
        {
            Dictionary<string, string> objModel = new Dictionary<string, string>();

            try
            {
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    // The body must be a flat JSON object of string values; a missing key throws
                    // KeyNotFoundException and a non-numeric value throws FormatException, and
                    // both are caught below.
                    objModel = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }

                int RoundId = Convert.ToInt32(objModel["RoundId"]);
                int SubTypeId = Convert.ToInt32(objModel["SubTypeId"]);
                int SetupGroupId = Convert.ToInt32(objModel["SetupGroupId"]);
                int EmployeeStoreLocationId = Convert.ToInt32(objModel["EmployeeStoreLocationId"]);
               
                // Arguments are passed in a different order from how they were read: round,
                // employee store location, setup group, then subtype.
                var _result = await examinationDB.BindAnalytics(RoundId, EmployeeStoreLocationId, SetupGroupId, SubTypeId);
                return new CommonDataOut
                {
                    Data = _result.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_result)) : null,
                    StatusCode = _result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = _result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<Object> PeriodicDashboardGridGet()
        {
            Dictionary<string, string> objModel = new Dictionary<string, string>();
            CommonDataOut obj = new CommonDataOut();
            try
            {
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                
                // The body is shaped like a DataTables server-side request, with paging, sorting
                // and search carried in AjaxPostModel.
                var searchModel = JsonConvert.DeserializeObject<PeriodicDashboard>(requestBody.ToString());

                if (searchModel.AjaxPostModel != null)
                {
                    // Only the first sort entry is used, and its column index selects the name
                    // from the columns list; an empty order list throws and is caught.
                    var sortDirection = searchModel.AjaxPostModel.order[0].dir;
                    var sortedColumn = searchModel.AjaxPostModel.columns[searchModel.AjaxPostModel.order[0].column].name;
                  
                    // The sort column is set only when both direction and column name are present.
                    if (sortDirection != null && sortedColumn != null)
                    {
                        searchModel.SortColumnName = Convert.ToString(sortedColumn);
                    }
                  
                    // Any direction other than "asc" leaves IsAscendingOrder as it came from
                    // deserialization.
                    if (sortDirection == "asc")
                    {
                        searchModel.IsAscendingOrder = true;
                    }
                  
                    searchModel.PageSize = Convert.ToInt32(searchModel.AjaxPostModel.length);
                   
                    // An offset of 0 maps straight to page 1.
                    if (searchModel.AjaxPostModel.start == 0)
                    {
                        searchModel.PageNumber = 1;
                    }
                   
                    else
                    {
                        // Turns a row offset into a 1-based page; for example, start 20 with
                        // length 10 gives 20 / 10 + 1 = page 3.
                        searchModel.PageNumber = Convert.ToInt32(searchModel.AjaxPostModel.start / searchModel.AjaxPostModel.length + 1);
                    }
                   
                    searchModel.GlobalSearch = searchModel.AjaxPostModel.search.value;
                }
                var _result = await examinationDB.BindPeriodicGridDashboard(searchModel);
                // The third result table carries the total row count in its Column1.
                var CountView = _result.Tables[2];
                object totalRecord = null;
                // Keeps the value from the last row, so an empty count table leaves totalRecord
                // null.
                foreach (DataRow row4 in CountView.Rows)
                {
                    totalRecord = row4["Column1"];
                }
                // The same count is reported as both total and filtered records.
                var recordsTotal = totalRecord;
                var recordsFiltered = totalRecord;

                // On success this returns an anonymous object with draw and the record counts
                // rather than a CommonDataOut, so the method returns Object; draw is null when no
                // AjaxPostModel was sent.
                return new
                {
                    draw = searchModel.AjaxPostModel?.draw,

                    recordsTotal = recordsTotal,

                    recordsFiltered = recordsFiltered,
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_result))
                };

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Failure here returns the usual CommonDataOut, which has a different shape from the
            // grid's success reply.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        [HttpPost]
        public async Task<CommonDataOut> LoadSetupGroupDropDownLists()
        {
            try
            {
                Dictionary<string, string> objModel = new Dictionary<string, string>();
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    objModel = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                // Convert.ToInt32 turns a JSON null value into 0 rather than throwing.
                int SubTypeId = Convert.ToInt32(objModel["SubTypeId"]);
                var GenderList = await examinationDB.LoadSetupGroupDropDownLists(SubTypeId);
                // Data is encrypted and sent even when the list is empty; only StatusCode and
                // StatusMessage show that nothing was found.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(GenderList)),
                    StatusCode = GenderList.Count > 0 ? 1 : 0,
                    StatusMessage = GenderList.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownListsBySetupGroupId()
        {
            try
            {
                Dictionary<string, object> objModel;
                string requestBody;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    // Values are read as object, so Newtonsoft yields long for JSON numbers and
                    // string for quoted ones; Convert.ToInt32 accepts either.
                    objModel = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody.ToString());
                }
                int StoreLocationId = Convert.ToInt32(objModel["StoreLocationId"]);
                int roundGroupForSearch = Convert.ToInt32(objModel["roundGroupForSearch"]);
                int SubTypeId = Convert.ToInt32(objModel["SubTypeId"]);

                // The round list is filtered by store location, the setup group sent as
                // roundGroupForSearch, and the subtype.
                var roundList = await examinationDB.LoadRoundDropDownListsBySetupGroupId(StoreLocationId, roundGroupForSearch, SubTypeId);

                // As with setup groups, the serialized list is returned even when it is empty, and
                // the count only sets the status fields.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(roundList)),
                    StatusCode = roundList.Count > 0 ? 1 : 0,
                    StatusMessage = roundList.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion

    }
}
