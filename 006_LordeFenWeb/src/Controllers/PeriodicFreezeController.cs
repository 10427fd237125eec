/*
 * Serves the periodic-freeze screens as versioned, bearer-authenticated POST endpoints. Most
 * actions read the raw request body, or a multipart form for the Excel import, deserialize it with
 * Newtonsoft.Json and call one of the database helper classes. The result goes back in a
 * CommonDataOut or, for the paged lists, in an anonymous DataTables-style object. Data leaving the
 * controller is serialized to JSON and passed through Common.EncryptAPIData_unicode, and the
 * status comes from ActionStatus. Each action catches its own exceptions, logs them with Serilog,
 * and replies with a generic failure, or with null for the paged lists.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System.Globalization;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data;
using System.Text;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Core;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Common = LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With the route template below, each public action is reached at
    /// api/v{version}/PeriodicFreeze/{ActionName}; for example, LoadExport is at
    /// api/v1/PeriodicFreeze/LoadExport. Requests must carry a bearer token, and they also pass
    /// through the DecryptAPIRequest filter with the arguments shown.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PeriodicFreezeController : ControllerBase
    {

        #region "Declaration"
        /// <summary>
        /// Connection-string options handed to every database helper that the properties below
        /// create; nearly every action depends on it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// The same web host environment service is injected twice. This copy is only read in
        /// LoadImport to compose a per-organisation directory path; the upload folder itself is
        /// built from _hostingEnvironment.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Passed to SecurityCommonFunctionsDB in LoadExportTargetGroup so that the screen lookup
        /// can see the current HTTP context.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment _hostingEnvironment;
        #endregion "Declaration"

        #region "Constructors"
        /// <summary>
        /// Only stores the injected services. No database object is created here; the properties
        /// below build them on demand.
        /// </summary>
        public PeriodicFreezeController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options
                   , IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration
                   , IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            this.options = options;
            Environment = webHostEnvironment;
            _hostingEnvironment = hostingEnvironment;

        }
        #endregion "Constructors"

        #region "Property"
        /// <summary>
        /// Every helper property is expression-bodied, so each read constructs a new database
        /// object. Two reads in one action give two separate instances, and no state carries from
        /// one call to the next.
        /// </summary>
        public ExaminationDB _examinationDB => new ExaminationDB(strConnectionString, options);
        public AppointmentSchedulingDB _appointmentSchedulingDB => new AppointmentSchedulingDB(strConnectionString);
        public SMSPredefineDB _SMSPredefineDB => new SMSPredefineDB(strConnectionString);
        private FreezeEmployeeListDB freezeEmployeeListService => new FreezeEmployeeListDB(strConnectionString, options);
        public LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification _AlertNotification => new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _Configuration, options);

        /// <summary>
        /// The main data-access object for this controller. It gets the application settings and
        /// IConfiguration as well as the connection strings, and most actions send their work
        /// through it.
        /// </summary>
        public PeriodicFreezeDB _PeriodicFreezeDB => new PeriodicFreezeDB(strConnectionString, this.options, _Configuration);
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Used only by LoadStatusDropDownList.
        /// </summary>
        public PeriodicFreezeAllDB _PeriodicFreezeAllDB => new PeriodicFreezeAllDB(strConnectionString, this.options, _Configuration);

        /// <summary>
        /// Used only by LoadDropDownsBussiness. It yields SelectListItem values, which the action
        /// converts to CommonIDTitle pairs.
        /// </summary>
        public CommonFunction _commonFunctionObj => new CommonFunction(strConnectionString, _Configuration);


        #endregion "Property"

        #region "Action Methods"

        /// <summary>
        /// Returns the status options as encrypted JSON. An empty list still carries Data, an
        /// encrypted empty array, but is reported as Fail with "No record found!!!", so the client
        /// must check StatusCode rather than Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadStatusDropDownList()
        {
            try
            {
                List<CommonIDTitle<int, string>> PeriodicFreezeAll = await _PeriodicFreezeAllDB.LoadStatusDropDownList();

                return new CommonDataOut()
                {
                    Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(PeriodicFreezeAll)),
                    StatusCode = PeriodicFreezeAll.Count > 0 ? (int)ActionStatus.Success : (int)ActionStatus.Fail,
                    StatusMessage = PeriodicFreezeAll.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                // All errors are logged here and fall through to the generic "Please try again"
                // failure below.
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Server-side paging endpoint for the main search grid. The body is an Examination object,
        /// optionally carrying the grid's AjaxPostModel (draw, start, length, order, columns,
        /// search). When AjaxPostModel is present, its paging, sort and search values are copied
        /// onto the Examination before the query. The reply then echoes draw and reports the total
        /// count, so the grid can page.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> LoadSearchList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                // The body is read by hand rather than through model binding. Each action reads
                // Request.Body once, and the reader's disposal ends that stream for the rest of
                // the request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                // Without AjaxPostModel, the paging and sort fields keep whatever the caller sent
                // in the Examination itself.
                if (examination.AjaxPostModel != null)
                {
                    // Only the first sort instruction is honoured. Its column index selects the
                    // column whose name becomes the sort column, so multi-column sorts from the
                    // grid are reduced to one.
                    var SortDir = examination.AjaxPostModel.order[0].dir;
                    var SortCol = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;

                    if (SortDir != null && SortCol != null)
                    {
                        examination.SortColumnName = Convert.ToString(SortCol);
                    }

                    // Only the exact string "asc" sets ascending order. Any other direction leaves
                    // IsAscendingOrder as it was deserialized.
                    if (SortDir == "asc")
                    {
                        examination.IsAscendingOrder = true;
                    }
                    // length is the grid's page size; it is also the divisor used for the page
                    // number below.
                    examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
                    int? TempStart;
                    TempStart = examination.AjaxPostModel.start;
                    // A start offset of 0 maps straight to page 1 without dividing. Otherwise the
                    // page is start / length + 1: for start 20 and length 10 the page number is 3.
                    if (TempStart == 0)
                    {
                        examination.PageNumber = 1;
                    }
                    else
                    {
                        examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
                    }

                    // The grid's global search box text replaces any GlobalSearch value sent in
                    // the Examination.
                    examination.GlobalSearch = examination.AjaxPostModel.search.value;
                }
                else
                {
                    // Keeps the GlobalSearch value that came in the body unchanged.
                    examination.GlobalSearch = examination.GlobalSearch;
                }

                // The result is keyed by string. Entry "1" holds the rows of the current page, and
                // the first row's RecordCount carries the total number of matches.
                Dictionary<string, List<Examination>> List = await _PeriodicFreezeDB.LoadSearchList(examination);
                // A null entry "1" gives a count of 0. If the key is missing altogether, the
                // dictionary indexer throws and the catch returns null.
                long nodata = List["1"] != null ? List["1"][0].RecordCount : 0;

                // A grid request gets draw plus recordsFiltered and recordsTotal, both set to the
                // same total, beside the encrypted dictionary. A plain request gets only the
                // encrypted data. The whole dictionary is serialized, not just entry "1".
                return (examination.AjaxPostModel != null) ?
                    new
                    {
                        draw = examination.AjaxPostModel.draw,
                        recordsFiltered = nodata,
                        recordsTotal = nodata,
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    } :
                    new
                    {
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    };

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            // Reached only after an exception. Unlike the CommonDataOut actions, the paged lists
            // give the caller no status or message on failure.
            return null;
        }

        /// <summary>
        /// Same paging and sorting translation as LoadSearchList, but it queries the history list.
        /// The reply shape is identical, so one grid handler on the client can serve both.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> LoadSearchHistoryList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                if (examination.AjaxPostModel != null)
                {
                    var SortDir = examination.AjaxPostModel.order[0].dir;
                    var SortCol = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;

                    if (SortDir != null && SortCol != null)
                    {
                        examination.SortColumnName = Convert.ToString(SortCol);
                    }

                    if (SortDir == "asc")
                    {
                        examination.IsAscendingOrder = true;
                    }
                    examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
                    int? TempStart;
                    TempStart = examination.AjaxPostModel.start;
                    if (TempStart == 0)
                    {
                        examination.PageNumber = 1;
                    }
                    else
                    {
                        examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
                    }

                    examination.GlobalSearch = examination.AjaxPostModel.search.value;
                }
                else
                {
                    examination.GlobalSearch = examination.GlobalSearch;
                }

                // History rows use the same keyed layout, with page rows under "1" and the total
                // in their first RecordCount.
                Dictionary<string, List<Examination>> List = await _PeriodicFreezeDB.LoadSearchHistoryList(examination);
                long nodata = List["1"] != null ? List["1"][0].RecordCount : 0;

                return (examination.AjaxPostModel != null) ?
                    new
                    {
                        draw = examination.AjaxPostModel.draw,
                        recordsFiltered = nodata,
                        recordsTotal = nodata,
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    } :
                    new
                    {
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    };

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return null;
        }

        /// <summary>
        /// Accepts a JSON array of Examination rows carrying "not done" remarks and hands the whole
        /// list to the database helper in one call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSaveNotDoneRemark()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                List<Examination> examinationslist_new;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examinationslist_new = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Examination>>(body.ToString());
                }
                DataSet dataSet = new System.Data.DataSet();
                _PeriodicFreezeDB.LoadSaveNotDoneRemark(examinationslist_new);
                // Success is reported as soon as the helper call returns. No result from it is
                // inspected; only an exception leads to the failure reply.
                commonDataOut.StatusCode = (int)ActionStatus.Success;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Converts the business drop-down items into Id/Title pairs, using Value as Id and Text as
        /// Title, then returns them encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsBussiness()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> CommonIDTitleService;
                List<SelectListItem> BussinessPhysicianList = await _commonFunctionObj.LoadDropDownsBussiness();

                // Each SelectListItem becomes a new CommonIDTitle, so the JSON the client receives
                // has Id and Title properties instead of Value and Text.
                foreach (var item in BussinessPhysicianList)
                {
                    CommonIDTitleService = new CommonIDTitle<string, string>();
                    CommonIDTitleService.Id = item.Value;
                    CommonIDTitleService.Title = item.Text;
                    List.Add(CommonIDTitleService);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? (int)ActionStatus.Success : (int)ActionStatus.Fail,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the sub-sector options for one sector. The body is a bare JSON integer such as
        /// 7, not an object, and it is deserialized straight to int.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ddlSectorChanged()
        {
            try
            {
                int Id = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    Id = Newtonsoft.Json.JsonConvert.DeserializeObject<int>(body.ToString());
                }
                List<SelectListItem> SubsectorList = await freezeEmployeeListService.ddlSector_SelectedIndexChanged(Id);
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> CommonIDTitleService;
                foreach (var item in SubsectorList)
                {
                    CommonIDTitleService = new CommonIDTitle<string, string>();
                    CommonIDTitleService.Id = item.Value;
                    CommonIDTitleService.Title = item.Text;
                    List.Add(CommonIDTitleService);
                }
                // Data is always filled, even when the list is empty. Only StatusCode and
                // StatusMessage show whether any sub-sectors were found.
                return new CommonDataOut()
                {
                    Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List)),
                    StatusCode = List.Count > 0 ? (int)ActionStatus.Success : (int)ActionStatus.Fail,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!"
                };

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Looks up remarks for one employee using the SetupEmployeeId from the posted Examination.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadGetRemark()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                // A null DataSet, or no rows in its first table, gives "No record found!!!". The
                // full DataSet, including any extra tables, is serialized on success.
                DataSet dataSet = await _PeriodicFreezeDB.LoadGetRemark(examination.SetupEmployeeId);
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the setup rows for the posted SetupId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPeriodicFreezeData()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                List<Setup> lstsetup = await _PeriodicFreezeDB.GetPeriodicFreezeData(examination.SetupId);

                // Success does not depend on the list's contents. An empty list is returned as
                // Success with an encrypted empty array.
                commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lstsetup));
                commonDataOut.StatusCode = (int)ActionStatus.Success;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Loads settings keyed by EmployeeId, a different field from the SetupEmployeeId that
        /// LoadGetRemark uses.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSettings()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                // The same rule as the other DataSet actions applies: only rows in the first table
                // count as found.
                DataSet dataSet = await _PeriodicFreezeDB.LoadSettings(examination.EmployeeId);
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Imports employees into a round from an uploaded Excel sheet sent as multipart form data
        /// with fields DDLRoundId and OrgId. The steps are: check the round, save the file, read
        /// it, check its headers, check every row against the database and the date format, delete
        /// the file, build an XML string, let the database validate it, and only then import. Row
        /// errors are all collected before the reply, so one response lists every bad line.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadImport()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                IFormFile file = null;

                // Only the first uploaded file is used. With no file, reading its name below
                // throws, and the catch returns the generic failure.
                if (Request.Form.Files.Count > 0)
                {
                    file = Request.Form.Files[0];
                }
                // A non-numeric round value throws and ends in the catch. Any number below 1 means
                // no round was chosen.
                int DDLRoundId = Convert.ToInt32(Request.Form["DDLRoundId"].ToString());
                if (DDLRoundId < 1)
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                    commonDataOut.StatusMessage = "Please select Round";
                    return commonDataOut;
                }
                string strres = "";
                string strXML = string.Empty;
                // Path.GetFileName keeps only the last segment of the client-supplied name, so the
                // file is saved under that bare name in the upload folder.
                String filename = Path.GetFileName(file.FileName);

                string directory = Environment.WebRootPath + "/Content/" + Convert.ToInt32(Request.Form["OrgId"].ToString()).ToString();

                Common.Common clobj = new Common.Common(strConnectionString, null);
                // The upload folder is the common upload directory placed under the web root. The
                // file is saved and later read from there.
                string directorDestPath = Common.Common.CommonUploadDirectory();


                string webRootPath = _hostingEnvironment.WebRootPath;
                string uploadFolder = Path.Combine(webRootPath, directorDestPath);

                string fullPath = Path.Combine(uploadFolder, filename);

                // The file is written only when its extension passes the default check. The
                // existence test that follows then decides whether there is a file to read.
                if (Common.Common.ValidateDefaultExtension(filename))
                {
                    await clobj.UploadImage(filename, file, uploadFolder);
                }
                // If no file by that name is present in the upload folder, the user is told to
                // upload the expected workbook.
                bool exists = System.IO.File.Exists(fullPath);
                if (exists == false)
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                    commonDataOut.StatusMessage = "Please upload EmployeeFreeze.xls file";
                    return commonDataOut;
                }

                if (fullPath != null)
                {

                    String strHtml = "";
                    Dictionary<string, string> dictItemCode = new Dictionary<string, string>();
                    System.Data.DataTable dtFinal = new System.Data.DataTable();
                    System.Data.DataTable dtValid = new System.Data.DataTable();

                    // The first table of the workbook is the only one used. An empty sheet skips
                    // all checks, leaves strXML empty, and ends in "No data found in the imported
                    // sheet".
                    System.Data.DataSet dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                    string strMsg = string.Empty;
                    if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                    {
                        strHtml = "";
                        // ValidateImportFile returns a non-empty string when the sheet has
                        // problems. Its text is not returned; the user gets only a generic
                        // message.
                        strHtml += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);

                        if (!string.IsNullOrEmpty(strHtml))
                        {
                            return new CommonDataOut()
                            {
                                StatusCode = (int)ActionStatus.Invalid,
                                StatusMessage = "Please check uploaded file"
                            };
                        }

                        if (string.IsNullOrEmpty(strHtml))
                        {
                            var tab = dtExcelData.Tables[0].Columns;
                            // The three named columns must exist. GetXmlString, however, reads
                            // cells by position 0, 1 and 2, so the sheet must also keep these
                            // columns first and in this order.
                            if (tab.Contains("EmployeeCode") && tab.Contains("TargetGroupName") && tab.Contains("PlannedExaminationDate"))
                            {
                                // The uploaded file is removed as soon as its headers pass. Row
                                // validation and import then work only on the in-memory table.
                                System.IO.File.Delete(fullPath);
                                // Every row is checked, and errors are appended rather than
                                // returned, so a single reply can list all invalid lines.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    // Asks the stored procedure whether this employee code is
                                    // already flagged under the chosen round. The code is sent as
                                    // a varchar of up to 300 characters, and the round as an int.
                                    var ResEmployee = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]", CommandType.StoredProcedure
                                  , new SqlParameter[]
                                  {
                                clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,300,dtExcelData.Tables[0].Rows[i]["EmployeeCode"].ToString()),
                                clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,DDLRoundId.ToString())
                                  });
                                    // A scalar result of 1 means the employee is already set up in
                                    // the same setup group. The result is parsed from its string
                                    // form, so a null or non-numeric scalar throws and ends in the
                                    // catch.
                                    if (int.Parse(ResEmployee.ToString()) == 1)
                                    {
                                        strres = strres + "<li> Employee Setup is already done in same setupgroup, invalid line no is " + (i + 2).ToString() + " !</li><br />";

                                    }
                                    var TargetDate = dtExcelData.Tables[0].Rows[i]["PlannedExaminationDate"].ToString();
                                    DateTime exactDate;
                                    // Dates must match dd/MM/yyyy exactly, with two-digit day and
                                    // month and a four-digit year, using the invariant culture.
                                    // The same format is parsed again in GetXmlString, which
                                    // relies on this check to avoid throwing there.
                                    var isExact = DateTime.TryParseExact(TargetDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out exactDate);
                                    if (!isExact)
                                    {
                                        strres = strres + "<li> PlannedExaminationDate is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                                    }
                                }
                                // Any collected errors are returned as HTML list items in
                                // StatusMessage, so the client is expected to render it as markup.
                                if (!string.IsNullOrEmpty(strres))
                                {
                                    return new CommonDataOut()
                                    {
                                        StatusCode = (int)ActionStatus.Invalid,
                                        StatusMessage = strres
                                    };
                                }
                                // Only reached when every row passed both checks.
                                strXML = GetXmlString(dtExcelData.Tables[0]);
                            }
                            else
                            {
                                return new CommonDataOut()
                                {
                                    StatusCode = (int)ActionStatus.Invalid,
                                    StatusMessage = "Please check uploaded file"
                                };
                            }

                        }
                    }
                }
                // The import proper. It first asks the database to validate the XML for this
                // organisation and round, then imports with the user's organisation and store
                // location from the session.
                if (string.IsNullOrEmpty(strres))
                {
                    string strMessage = string.Empty;
                    // Also covers a sheet that had no rows, since strXML is only filled after
                    // successful row checks.
                    if (string.IsNullOrEmpty(strXML))
                    {

                        return new CommonDataOut()
                        {
                            StatusCode = (int)ActionStatus.Invalid,
                            StatusMessage = "No data found in the imported sheet"
                        };
                    }
                    string result = await _examinationDB.ValidateImportEmployeePeriodic(SecuritySession.UserProfile.OrgId, strXML, DDLRoundId);

                    strMessage = result;
                    // An empty result or the exact literal "Suceessfully import", spelled as
                    // shown, means validation passed. Any other text is sent back to the user as
                    // the reason.
                    if (string.IsNullOrEmpty(strMessage) || strMessage == "Suceessfully import")
                    {
                        // Import uses the same XML string and round that were validated just
                        // before.
                        await _examinationDB.ImportPeriodicList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, strXML, DDLRoundId);


                        return new CommonDataOut()
                        {
                            StatusCode = (int)ActionStatus.Success,
                            StatusMessage = "Employee data Successfully imported into system"
                        };
                    }
                    return new CommonDataOut()
                    {
                        StatusCode = (int)ActionStatus.Invalid,
                        StatusMessage = strMessage
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = (int)ActionStatus.Invalid,
                        StatusMessage = "Please Check Following" + strres
                    };
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds the XML payload for the import procedures: a Table root with one self-closing
        /// ImportEmployeeFreeze element per row. Attributes are taken by column position:
        /// EmployeeCode from the first column, TargetGroupName from the second, and AppointmentDate
        /// from the third, rewritten from dd/MM/yyyy to yyyy-MM-dd.
        /// </summary>
        private string GetXmlString(System.Data.DataTable dt)
        {

            string UserId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder str = new StringBuilder();
            Int32 intpre = 1;
            String Context = "ImportEmployeeFreeze";
            // A null table still yields an empty Table element, which is not an empty string.
            str.Append("<Table>\r\n");
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {

                    // Attribute values are wrapped in single quotes. That is why
                    // ReplaceSpecialChar turns apostrophes into #39; for the target group name.
                    str.Append("<" + Context + " ");
                    str.Append("EmployeeCode = '" + dr[0]?.ToString() + "' ");
                    str.Append("TargetGroupName = '" + ReplaceSpecialChar(dr[1].ToString()) + "' ");
                    // The planned examination date column feeds the AppointmentDate attribute.
                    // ParseExact throws on a bad value, which the row loop in LoadImport has
                    // already rejected.
                    str.Append("AppointmentDate = '" + DateTime.ParseExact(dr[2].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + "' ");
                    str.Append("/>\r\n");
                    intpre++;
                }
            }
            str.Append("</Table>");
            return str.ToString();
        }

        /// <summary>
        /// Replaces markup-sensitive characters with #-prefixed tokens instead of XML entities.
        /// Example: "R&amp;D &lt;A&gt;" becomes "R#amp;D #lt;A#gt;".
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            // "&amp;" is replaced before the bare "&". An existing "&amp;" therefore becomes
            // "#amp;" and not "#amp;amp;", and the later "&" pass finds no ampersand inside the
            // tokens it has already written.
            str = str.Replace("&amp;", "#amp;");
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;
        }


        /// <summary>
        /// Returns export data for the posted Examination filter as an encrypted DataSet. An empty
        /// first table gives "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadExport()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body);
                }

                DataSet dataSet = await _PeriodicFreezeDB.LoadExport(examination);
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds a one-column table, Title, listing target group names for export. The master
        /// screen is resolved from a fixed menu id, its master details are loaded, and the master
        /// list is then queried for the current organisation.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadExportTargetGroup()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {

                DataTable dt = new DataTable();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster Cmaster = new CommonMaster();
                SecurityCommonFunctionsDB _SecurityService = new SecurityCommonFunctionsDB(strConnectionString, _context);
                // The screen lookup result is used without a null check, so a missing screen
                // throws and ends in the catch.
                Screen MasterScreenDet = await _SecurityService.GetScreenByMenuId(221216, 0);
                Cmaster.MenuID = MasterScreenDet.ScreenId;
                // If no master details are found, the table stays without columns or rows and the
                // reply is "No record found!!!".
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    string _OrgId = String.Empty;
                    // The query is limited to the session user's organisation. Code and
                    // description are both set to "*" before BuildQuery runs.
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    List<CommonMaster> CommonMasterlistService = await CommonMasterService.BuildQuery(Cmaster);
                    dt.Columns.Add("Title");
                    foreach (CommonMaster CommonMasters in CommonMasterlistService)
                    {
                        // Each master's RemarkField becomes one Title row, in the order BuildQuery
                        // returns them.
                        dt.Rows.Add(CommonMasters.RemarkField);
                    }
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns data for the mail option the user picked, taken from the posted PeriodicFreeze.
        /// Found means the first table has rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MailRadioButtonChanged()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                PeriodicFreeze periodicFreeze;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    periodicFreeze = Newtonsoft.Json.JsonConvert.DeserializeObject<PeriodicFreeze>(body);
                }
                DataSet dataSet = await _PeriodicFreezeDB.MailRadioButtonChanged(periodicFreeze);
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Returns analytics counts for the posted Examination filter. A null or empty list is
        /// reported as "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCountEmployee()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                DataSet dataSet = new DataSet();
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body);
                }
                List<Examination> lstanalytics = await _examinationDB.GetPeriodicFreezeAnalyticsCountGet(examination);
                if (lstanalytics != null && lstanalytics.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lstanalytics));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Looks up an examination by the code in the posted Examination and returns the object
        /// found. Found means the lookup returned a non-null object; its contents are not checked.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCodeChanged()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                DataSet dataSet = new DataSet();
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body);
                }
                examination = await _examinationDB.GetExaminationlistUsingCode(examination);
                if (examination != null)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(examination));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The body is a JSON object of string pairs. Only MailRdtValue is read, converted to int,
        /// and used to load e-mail data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSendAlertCheckBoxChanged()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> keyValues;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    keyValues = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                DataSet dataSet = await _PeriodicFreezeDB.LoadEmailData(Convert.ToInt32(keyValues["MailRdtValue"]));

                // Success only needs at least one table. Unlike the other DataSet actions, a table
                // with no rows still counts as found.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Sends a JSON array of Examination rows to the delete helper and turns its code/message
        /// dictionary into one status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDeleteAllButtonClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                List<Examination> NewExaminationslist;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    NewExaminationslist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Examination>>(body);
                }
                Dictionary<string, string> keyValues = await _PeriodicFreezeDB.DeleteAllButtonClicked(NewExaminationslist);
                if (keyValues != null && keyValues.Count > 0)
                {
                    // Keys are numeric codes stored as strings. A Success key sets the reply but
                    // the loop keeps going; an Invalid key sets the reply and stops, so an Invalid
                    // entry after a Success entry still wins.
                    foreach (KeyValuePair<string, string> keyValue in keyValues)
                    {

                        if (Convert.ToInt32(keyValue.Key) == ((int)ActionStatus.Success))
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Success;
                            commonDataOut.StatusMessage = keyValue.Value;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == ((int)ActionStatus.Invalid))
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }

                    }
                    // If no key equals Success or Invalid, the reply keeps the status and message
                    // CommonDataOut had when it was created.
                    return commonDataOut;
                }

                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Sends appointment alerts for the checked records by SMS, e-mail or both, depending on
        /// IsSMSSend and IsEmailSend. Both sends run before either result is checked, so an e-mail
        /// may already have gone out when an SMS failure is reported.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSendAlert()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                SMSPredefine SMSPredefineData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    SMSPredefineData = Newtonsoft.Json.JsonConvert.DeserializeObject<SMSPredefine>(body);
                }
                // No tables in the result is read as nothing having been checked on the screen.
                DataSet ds = await _SMSPredefineDB.GetAppointmentList(SMSPredefineData);
                if (ds != null && ds.Tables.Count > 0)
                {
                    StatusInfo SSinfo = new StatusInfo();
                    StatusInfo SStinfo = new StatusInfo();
                    // The session organisation id is narrowed to Int16. A value outside the Int16
                    // range throws OverflowException and ends in the catch.
                    if (SMSPredefineData.IsSMSSend) SSinfo = await _AlertNotification.SendSMS(ds, "Appointment", 4, Convert.ToInt16(SecuritySession.UserProfile.OrgId.ToString()), SecuritySession.UserProfile.UserId);

                    if (SMSPredefineData.IsEmailSend) SStinfo = await _AlertNotification.SendEmail(ds, "Appointment", 4, Convert.ToInt16(SecuritySession.UserProfile.OrgId.ToString()), SecuritySession.UserProfile.UserId);
                    // A StatusId of 0 counts as failure. SMS failure is checked first and includes
                    // the sender's status text; e-mail failure uses a fixed message.
                    if (SSinfo.StatusId == 0 && SMSPredefineData.IsSMSSend)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Fail;
                        commonDataOut.StatusMessage = "Error in SMS sending -" + SSinfo.StatusText;
                        return commonDataOut;
                    }
                    if (SStinfo.StatusId == 0 && SMSPredefineData.IsEmailSend)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Fail;
                        commonDataOut.StatusMessage = "Error in Email sending";
                        return commonDataOut;
                    }
                    else
                    {
                        if (SMSPredefineData.IsSMSSend)
                        {
                            // Any SMS status text other than "Successfully Sent" is still returned
                            // with Success status, carrying that text as the message.
                            if (SSinfo.StatusText != "Successfully Sent")
                            {
                                commonDataOut.StatusCode = (int)ActionStatus.Success;
                                commonDataOut.StatusMessage = SSinfo.StatusText;
                                return commonDataOut;
                            }
                            else
                            {
                                commonDataOut.StatusCode = (int)ActionStatus.Success;
                                commonDataOut.StatusMessage = "Successfully Sent";
                                return commonDataOut;
                            }
                        }
                        else if (SMSPredefineData.IsEmailSend)
                        {
                            // Reached only for e-mail without SMS. If neither flag is set, no
                            // branch returns and the method falls through to the generic failure
                            // at the end.
                            commonDataOut.StatusCode = (int)ActionStatus.Success;
                            commonDataOut.StatusMessage = "Successfully Sent";
                            return commonDataOut;
                        }
                    }
                }
                else
                {
                    // Empty selection: the database returned a null DataSet or no tables.
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "Atleast one record should be checked";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Creates one appointment from the posted AppointmentScheduling. Any positive value
        /// returned by the database is treated as success and sent back encrypted; zero or a
        /// negative value gives "Error on adding!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAddAppointmentClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                AppointmentScheduling app;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    app = Newtonsoft.Json.JsonConvert.DeserializeObject<AppointmentScheduling>(body);
                }
                long iresult = await _appointmentSchedulingDB.CreateAppointmentScheduling(app);
                if (iresult > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(iresult));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;

                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    commonDataOut.StatusMessage = "Error on adding!!!";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Sends the periodic-freeze mail to employees and turns the helper's code/message
        /// dictionary into a status. Codes -1 to -4 are rejections only when SourceType is 1 or 2,
        /// -101 is always a rejection, and 1 or 2 mean success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMailtoEmployeeClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, string> keyValues;
                PeriodicFreeze periodicFreeze;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    periodicFreeze = Newtonsoft.Json.JsonConvert.DeserializeObject<PeriodicFreeze>(body);
                }
                keyValues = await _PeriodicFreezeDB.LoadMailtoEmployeeClicked(periodicFreeze);

                // A null dictionary throws here and ends in the catch. Keys that match no branch
                // are skipped.
                foreach (KeyValuePair<string, string> keyValue in keyValues)
                {
                    // The eight SourceType branches all do the same thing: return the message as
                    // Invalid and stop. For any other SourceType, codes -1 to -4 are ignored.
                    if (Convert.ToInt32(keyValue.Key) == -1 && periodicFreeze.SourceType == 1)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -1 && periodicFreeze.SourceType == 2)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -2 && periodicFreeze.SourceType == 1)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -2 && periodicFreeze.SourceType == 2)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -3 && periodicFreeze.SourceType == 1)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -3 && periodicFreeze.SourceType == 2)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -4 && periodicFreeze.SourceType == 1)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -4 && periodicFreeze.SourceType == 2)
                    {
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == -101)
                    {
                        // -101 is rejected whatever the SourceType.
                        commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                        commonDataOut.StatusMessage = keyValue.Value;
                        break;
                    }
                    else if (Convert.ToInt32(keyValue.Key) == 1 || Convert.ToInt32(keyValue.Key) == 2)
                    {
                        // Success does not stop the loop, so a later rejection entry in the
                        // dictionary replaces it.
                        commonDataOut.StatusCode = (int)ActionStatus.Success;
                        commonDataOut.StatusMessage = keyValue.Value;

                    }

                }
                // If nothing matched, the reply keeps CommonDataOut's initial status and message.
                return commonDataOut;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Mails the department head and maps the helper's codes to statuses. It follows the same
        /// pattern as the employee mail, plus -101 as Fail_Not_Mapped and -102 as
        /// Fail_Signature_Not_Available, and here code 1 stops the loop.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMailtoDepartmentHeadClicked()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                PeriodicFreeze periodicFreeze;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    periodicFreeze = Newtonsoft.Json.JsonConvert.DeserializeObject<PeriodicFreeze>(body);
                }
                Dictionary<string, string> keyValues = await _PeriodicFreezeDB.LoadMailtoDepartmentHeadClicked(periodicFreeze);
                // An empty dictionary means no department head was configured. That reply sets
                // only the message, so StatusCode stays at its initial value.
                if (keyValues.Count > 0)
                {
                    foreach (KeyValuePair<string, string> keyValue in keyValues)
                    {
                        // With SourceType 1 or 2, codes -1 to -4 return their message as Invalid
                        // and stop the loop.
                        if (Convert.ToInt32(keyValue.Key) == -1 && periodicFreeze.SourceType == 1)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -1 && periodicFreeze.SourceType == 2)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -2 && periodicFreeze.SourceType == 1)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -2 && periodicFreeze.SourceType == 2)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -3 && periodicFreeze.SourceType == 1)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -3 && periodicFreeze.SourceType == 2)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -4 && periodicFreeze.SourceType == 1)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -4 && periodicFreeze.SourceType == 2)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == 1)
                        {
                            // Unlike the employee mail action, success here ends the loop at once.
                            commonDataOut.StatusCode = (int)ActionStatus.Success;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -1)
                        {
                            // Catches -1 for any other SourceType. It sets Invalid without
                            // stopping, so a later matching entry can replace it.
                            commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                            commonDataOut.StatusMessage = keyValue.Value;

                        }
                        else if (Convert.ToInt32(keyValue.Key) == -101)
                        {
                            // -101 and -102 get their own ActionStatus values, so the client can
                            // tell an unmapped head from a missing signature.
                            commonDataOut.StatusCode = (int)ActionStatus.Fail_Not_Mapped;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                        else if (Convert.ToInt32(keyValue.Key) == -102)
                        {
                            commonDataOut.StatusCode = (int)ActionStatus.Fail_Signature_Not_Available;
                            commonDataOut.StatusMessage = keyValue.Value;
                            break;
                        }
                    }
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusMessage = "Department Head is not mentioned.";
                    return commonDataOut;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Returns the rounds for one store location. The body is a JSON object of string-to-int
        /// pairs, and only StoreLocationId is read.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetRoundListBasedOnLocation()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                Dictionary<string, int> keyValues;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    keyValues = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(body);
                }
                // A missing StoreLocationId key throws KeyNotFoundException and ends in the catch.
                List<CommonIDTitle<int, string>> Roundlist = await freezeEmployeeListService.RoundDropDownList(int.Parse(keyValues["StoreLocationId"].ToString()));
                if (Roundlist != null && Roundlist.Count > 0)
                {
                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(Roundlist));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Fail;
                    // The message text differs in spelling from the other actions' "No record
                    // found!!!", so a client comparing the text must match this string as written.
                    commonDataOut.StatusMessage = "No Record Foound!!!";
                    return commonDataOut;
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Age-wise employee list with the same grid paging, sorting and search translation as
        /// LoadSearchList, and the same reply shape.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> LoadEmployeeAgeWiseList()
        {
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    examination = Newtonsoft.Json.JsonConvert.DeserializeObject<Examination>(body.ToString());
                }

                if (examination.AjaxPostModel != null)
                {
                    var SortDir = examination.AjaxPostModel.order[0].dir;
                    var SortCol = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;

                    if (SortDir != null && SortCol != null)
                    {
                        examination.SortColumnName = Convert.ToString(SortCol);
                    }

                    if (SortDir == "asc")
                    {
                        examination.IsAscendingOrder = true;
                    }
                    examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
                    int? TempStart;
                    TempStart = examination.AjaxPostModel.start;
                    if (TempStart == 0)
                    {
                        examination.PageNumber = 1;
                    }
                    else
                    {
                        // The same page arithmetic as the other grids: for start 30 and length 10
                        // the page number is 4.
                        examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
                    }

                    examination.GlobalSearch = examination.AjaxPostModel.search.value;
                }
                else
                {
                    examination.GlobalSearch = examination.GlobalSearch;
                }

                // The total again comes from RecordCount on the first row under key "1".
                Dictionary<string, List<Examination>> List = await _PeriodicFreezeDB.LoadEmployeeAgeWiseList(examination);
                long nodata = List["1"] != null ? List["1"][0].RecordCount : 0;

                return (examination.AjaxPostModel != null) ?
                    new
                    {
                        draw = examination.AjaxPostModel.draw,
                        recordsFiltered = nodata,
                        recordsTotal = nodata,
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    } :
                    new
                    {
                        data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(List).ToString())
                    };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return null;
        }


        /// <summary>
        /// Checks whether any employees in the posted age-wise selection already belong to the
        /// round group. Rows in the first table are those conflicts: they are returned with Exists
        /// status, and no rows means validation passed.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateAgeWiseEmployeeRound()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                AgeWisePeriodicFreeze AgeWisePeriodicFreeze;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    AgeWisePeriodicFreeze = Newtonsoft.Json.JsonConvert.DeserializeObject<AgeWisePeriodicFreeze>(body);
                }
                DataSet dataSet = await _PeriodicFreezeDB.ValidateAgeWiseEmployeeRound(AgeWisePeriodicFreeze);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {

                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    // Exists tells the client that the encrypted DataSet lists conflicting
                    // employees rather than confirming a save.
                    commonDataOut.StatusCode = (int)ActionStatus.Exists;
                    commonDataOut.StatusMessage = "Some employees already exist in this round group";
                }
                else
                {
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Validation success";
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // The failure reply is returned from inside the catch. The success and Exists
                // replies are returned after the try block.
                return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
            }
            return commonDataOut;

        }




        /// <summary>
        /// Adds the age-wise selection of employees to the round. Here rows in the first table mean
        /// success, the opposite of the row meaning in ValidateAgeWiseEmployeeRound.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddRoundEmployeeAgeWise()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                AgeWisePeriodicFreeze AgeWisePeriodicFreeze;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    AgeWisePeriodicFreeze = Newtonsoft.Json.JsonConvert.DeserializeObject<AgeWisePeriodicFreeze>(body);
                }
                DataSet dataSet = await _PeriodicFreezeDB.AddRoundEmployeeAgeWise(AgeWisePeriodicFreeze);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {

                    commonDataOut.Data = Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = (int)ActionStatus.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    // An empty or missing result is reported as Invalid with a freeze error, not
                    // as Fail.
                    commonDataOut.StatusCode = (int)ActionStatus.Invalid;
                    commonDataOut.StatusMessage = "Error in Freeze Employee";

                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // As in the validation action, exceptions return the generic failure directly from
                // the catch.
                return new CommonDataOut() { StatusCode = (int)ActionStatus.Fail, StatusMessage = "Please try again" };
            }
            return commonDataOut;

        }

        #endregion
    }
}
