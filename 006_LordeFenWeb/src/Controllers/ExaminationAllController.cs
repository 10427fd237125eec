/*
 * Serves POST endpoints that read a JSON body, pass the deserialized search object to examination
 * data classes, and return the results as JSON passed through Common.EncryptAPIData_unicode. The
 * constructor picks a connection string per request from the OrgId header, and each data-access
 * property builds a new instance over that string each time it is read. Non-paged endpoints wrap
 * results in CommonDataOut, with StatusCode 1 when rows exist and 0 otherwise. Paged endpoints
 * return an anonymous object shaped like a DataTables server-side reply. Exceptions are logged
 * through Serilog and become a generic "Please try again" reply, or null on the paged endpoints.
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
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve per action name under the versioned prefix, for example
    /// api/v1.0/ExaminationAll/GetStatusList, and every action requires a Bearer-authenticated
    /// caller.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationAllController : ControllerBase
    {
        /// <summary>
        /// Holds the organisation-specific connection string resolved in the constructor, so every
        /// query made by this controller instance runs against that organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// The IWebHostEnvironment argument is accepted but not kept; only the configuration, the
        /// app settings and the resolved connection string are stored.
        /// </summary>
        public ExaminationAllController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // A missing or non-numeric OrgId header makes int.Parse throw here, so the controller
            // is never built and none of the actions' own try/catch blocks apply.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// These properties return a new instance on every read, so two uses in one action get two
        /// separate objects sharing only the connection string and settings.
        /// </summary>
        public TestRequetDB testRequetDB { get { return new TestRequetDB(strConnectionString); } }
        private CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }
        public ExaminationDB examinationDB { get { return new ExaminationDB(strConnectionString, appSettingsProperties); } }
        public ExaminationAllDB examinationAllService { get { return new ExaminationAllDB(strConnectionString); } }
        [HttpPost]
        public async Task<CommonDataOut> GetStatusList()
        {
            try
            {
                // Should the loader return null, reading Count throws and the catch produces the
                // generic failure reply.
                var list = await _CommonFunction.LoadDropDownStatusMaster();

                // An empty list leaves Data null and reports StatusCode 0, so callers must check
                // the status before decrypting Data.
                return new CommonDataOut
                {
                    Data = list.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Only logged; control then falls through to the failure reply below, so callers
                // see StatusCode 0 for both errors and empty results.
                Log.Error(ex, ex.Message);


            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetgetSearchList()
        {
            try
            {
                string body;
                // The whole raw body is read as a string so it can be deserialized with
                // Newtonsoft.Json rather than through model binding.
                using (StreamReader reader
                    = new StreamReader(Request.Body))
                { body = await reader.ReadToEndAsync(); }
                var examinationSearchObject = JsonConvert.DeserializeObject<Examination>(body.ToString());
                // The search object goes to the data layer exactly as deserialized; this action
                // applies no paging or sorting itself.
                DataSet itemsDataTable = await examinationDB.GetCommonExaminationHistoryListDS(examinationSearchObject);

                // The whole DataSet, every table included, is serialized, but the status is judged
                // only on the row count of the first table; a DataSet with no tables throws here
                // and ends in the failure reply.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                    StatusCode = itemsDataTable.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = itemsDataTable.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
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
       
        [HttpPost]
        public async Task<dynamic> GetgetSearchListWithPagination()
        {
            try
            {
                string body;
                using (StreamReader reader
                    = new StreamReader(Request.Body))
                { body = await reader.ReadToEndAsync(); }
                var examinationSearchObject = JsonConvert.DeserializeObject<Examination>(body.ToString());
                // Starts as a placeholder and is overwritten below with the total record count
                // taken from the result.
                var itemData = new object();
                // When AjaxPostModel is absent, paging, sort and search values come straight from
                // the body, and the reply's draw is null.
                if (examinationSearchObject.AjaxPostModel != null)
                {
                    //Sorting  
                    var sortColumnDirection = examinationSearchObject.AjaxPostModel.order[0].dir;
                    // Sorting uses only the first entry of order, and its column index picks the
                    // name from columns; an empty order array or an out-of-range index throws and
                    // the action returns null.
                    var sortColumn = examinationSearchObject.AjaxPostModel.columns[examinationSearchObject.AjaxPostModel.order[0].column].name;
                    if (sortColumnDirection != null && sortColumn != null)
                    {
                        // SortColumnName is set only when both the direction and the column name
                        // are present; otherwise the value from the body stays.
                        examinationSearchObject.SortColumnName = Convert.ToString(sortColumn);
                    }
                    // Only the exact string "asc" sets ascending; any other direction leaves
                    // IsAscendingOrder at whatever the body supplied rather than forcing false.
                    if (sortColumnDirection == "asc")
                    {
                        examinationSearchObject.IsAscendingOrder = true;
                    }
                    //Paging Size
                    examinationSearchObject.PageSize = Convert.ToInt32(examinationSearchObject.AjaxPostModel.length);
                    // Converts the grid's row offset to a one-based page number: start 20 with
                    // length 10 gives 20 / 10 + 1 = 3, and start 0 maps straight to page 1 without
                    // dividing.
                    examinationSearchObject.PageNumber = examinationSearchObject.AjaxPostModel.start == 0 ? 1 : Convert.ToInt32(examinationSearchObject.AjaxPostModel.start / examinationSearchObject.AjaxPostModel.length + 1);
                    //Search
                    examinationSearchObject.GlobalSearch = examinationSearchObject.AjaxPostModel.search.value;
                }
                // The data layer receives the object with paging, sorting and search values
                // already filled from AjaxPostModel when it was present.
                DataSet itemsDataTable = await examinationDB.GetCommonExaminationHistoryListDSWithPagination(examinationSearchObject);

                // The total count is read from the second column of the first row of the first
                // table, so the query must return that count on every row; no rows gives 0.
                itemData = itemsDataTable.Tables[0] != null && itemsDataTable.Tables[0].Rows.Count > 0 ? itemsDataTable.Tables[0].Rows[0].ItemArray[1] : 0;

                // Both recordsFiltered and recordsTotal carry the same count, and only the first
                // table is encrypted into data, unlike the non-paged actions, which send the whole
                // DataSet.
                return new
                {
                    draw = examinationSearchObject.AjaxPostModel?.draw,
                    recordsFiltered = itemData,
                    recordsTotal = itemData,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable.Tables[0])),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            // Any failure returns null rather than a status object, so the grid receives an empty
            // reply.
            return null;
        }
      
        /// <summary>
        /// Follows the same paging steps as the history search above, but queries archived records
        /// through GetArchiveSearchListWithPagination.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> GetArchiveSearchListWithPagination()
        {
            try
            {
                string body;
                using (StreamReader reader
                    = new StreamReader(Request.Body))
                { body = await reader.ReadToEndAsync(); }
                var examinationSearchObject = JsonConvert.DeserializeObject<Examination>(body.ToString());
                var itemData = new object();
                // AjaxPostModel fields override the body's own paging, sort and search values only
                // when the grid sent them.
                if (examinationSearchObject.AjaxPostModel != null)
                {
                    //Sorting  
                    var sortColumnDirection = examinationSearchObject.AjaxPostModel.order[0].dir;
                    var sortColumn = examinationSearchObject.AjaxPostModel.columns[examinationSearchObject.AjaxPostModel.order[0].column].name;
                    if (sortColumnDirection != null && sortColumn != null)
                    {
                        examinationSearchObject.SortColumnName = Convert.ToString(sortColumn);
                    }
                    if (sortColumnDirection == "asc")
                    {
                        examinationSearchObject.IsAscendingOrder = true;
                    }
                    //Paging Size
                    examinationSearchObject.PageSize = Convert.ToInt32(examinationSearchObject.AjaxPostModel.length);
                    // Same page arithmetic: start 50 with length 25 gives page 3, and start 0
                    // gives page 1.
                    examinationSearchObject.PageNumber = examinationSearchObject.AjaxPostModel.start == 0 ? 1 : Convert.ToInt32(examinationSearchObject.AjaxPostModel.start / examinationSearchObject.AjaxPostModel.length + 1);
                    //Search
                    examinationSearchObject.GlobalSearch = examinationSearchObject.AjaxPostModel.search.value;
                }
                DataSet itemsDataTable = await examinationDB.GetArchiveSearchListWithPagination(examinationSearchObject);

                // The count again comes from column index 1 of the first row, so the archive query
                // must put the total there too.
                itemData = itemsDataTable.Tables[0] != null && itemsDataTable.Tables[0].Rows.Count > 0 ? itemsDataTable.Tables[0].Rows[0].ItemArray[1] : 0;

                return new
                {
                    draw = examinationSearchObject.AjaxPostModel?.draw,
                    recordsFiltered = itemData,
                    recordsTotal = itemData,
                    data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable.Tables[0])),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return null;
        }

        /// <summary>
        /// Same flow as GetgetSearchList, but the body is read as ExaminationCustomSearch and
        /// passed to the custom-search query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCustomSearchList()
        {
            try
            {
                string body;
                using (StreamReader reader
                    = new StreamReader(Request.Body))
                { body = await reader.ReadToEndAsync(); }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationCustomSearch>(body.ToString());
                // Whatever the custom-search query returns becomes the whole encrypted payload;
                // the status still depends only on the first table.
                DataSet itemsDataTable = await examinationDB.GetCommonExaminationHistoryListDSCustomSearch(examinationSearchObject);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                    StatusCode = itemsDataTable.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = itemsDataTable.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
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
        /// <summary>
        /// Paged variant of the custom search; it maps AjaxPostModel onto the custom-search object
        /// in the same way as the other paged actions.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> GetCustomSearchListWithPagination()
        {
            try
            {
                string body;
                using (StreamReader reader
                    = new StreamReader(Request.Body))
                { body = await reader.ReadToEndAsync(); }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationCustomSearch>(body.ToString());
                var itemData = new object();
                if (examinationSearchObject.AjaxPostModel != null)
                {
                    //Sorting  
                    var sortColumnDirection = examinationSearchObject.AjaxPostModel.order[0].dir;
                    // As above, only the first sort entry counts; a missing order or columns array
                    // throws and the action returns null.
                    var sortColumn = examinationSearchObject.AjaxPostModel.columns[examinationSearchObject.AjaxPostModel.order[0].column].name;
                    if (sortColumnDirection != null && sortColumn != null)
                    {
                        examinationSearchObject.SortColumnName = Convert.ToString(sortColumn);
                    }
                    if (sortColumnDirection == "asc")
                    {
                        examinationSearchObject.IsAscendingOrder = true;
                    }
                    //Paging Size
                    examinationSearchObject.PageSize = Convert.ToInt32(examinationSearchObject.AjaxPostModel.length);
                    // Page number = start / length + 1, for example start 30 with length 10 gives
                    // page 4.
                    examinationSearchObject.PageNumber = examinationSearchObject.AjaxPostModel.start == 0 ? 1 : Convert.ToInt32(examinationSearchObject.AjaxPostModel.start / examinationSearchObject.AjaxPostModel.length + 1);
                    //Search
                    examinationSearchObject.GlobalSearch = examinationSearchObject.AjaxPostModel.search.value;
                }
                // The custom-search paging query must also return the total count in the second
                // column of its first table.
                DataSet itemsDataTable = await examinationDB.GetCommonExaminationHistoryListDSCustomSearchWithPagination(examinationSearchObject);

                itemData = itemsDataTable.Tables[0] != null && itemsDataTable.Tables[0].Rows.Count > 0 ? itemsDataTable.Tables[0].Rows[0].ItemArray[1] : 0;

                return
                        new
                        {
                            draw = examinationSearchObject.AjaxPostModel?.draw,
                            recordsFiltered = itemData,
                            recordsTotal = itemData,
                            data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable.Tables[0])),
                        };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);


            }
            return null;
        }
        /// <summary>
        /// Export endpoint: reads an ExaminationAll filter and returns the export DataSet from
        /// ExaminationAllDB rather than ExaminationDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestExportToExcelRecord()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationAll>(body);
                // ExportButton may return null; the check below handles that case before the first
                // table is read.
                var itemsDataTable = await examinationAllService.ExportButton(examinationSearchObject);
                // Inside this branch the row count is already known to be above zero, so the
                // status ternaries always give 1 and "Success"; a null or empty result falls
                // through to the generic "Please try again" reply rather than "No record
                // found!!!".
                if (itemsDataTable != null && itemsDataTable.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                        StatusCode = itemsDataTable.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = itemsDataTable.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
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
        /// <summary>
        /// Export for the custom search: the same flow as the export above, with an
        /// ExaminationCustomSearch filter and the ExportButtonCustomSearch query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestExportToExcelRecordCustomSearch()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationCustomSearch>(body);
                var itemsDataTable = await examinationAllService.ExportButtonCustomSearch(examinationSearchObject);
                // Null and empty results both take the generic failure reply below, so callers
                // cannot tell "no rows" from an error by StatusCode.
                if (itemsDataTable != null && itemsDataTable.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                        StatusCode = itemsDataTable.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = itemsDataTable.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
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
        /// <summary>
        /// Returns the dependent dropdown data for a changed setup selection; the result is a
        /// collection checked by Count, not a DataSet.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SetupDropDownChange()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationAll>(body);
                var itemsDataTable = await examinationDB.SetupDropDownChange(examinationSearchObject);
                // Only a non-empty collection is encrypted and returned; null or empty ends in the
                // "Please try again" reply.
                if (itemsDataTable != null && itemsDataTable.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                        StatusCode = itemsDataTable.Count > 0 ? 1 : 0,
                        StatusMessage = itemsDataTable.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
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

        /// <summary>
        /// Export for the PME contract custom search: the same flow as the other exports, using
        /// ExportButtonCustomSearchPMEContract.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestExportToExcelRecordPMEContractCustomSearch()
        {
            try
            {
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                }
                var examinationSearchObject = JsonConvert.DeserializeObject<ExaminationCustomSearch>(body);
                var itemsDataTable = await examinationAllService.ExportButtonCustomSearchPMEContract(examinationSearchObject);
                // The first table must exist and hold rows; otherwise, or if the call throws, the
                // caller gets StatusCode 0 with the generic message.
                if (itemsDataTable != null && itemsDataTable.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(itemsDataTable)),
                        StatusCode = itemsDataTable.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = itemsDataTable.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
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
    }
}
