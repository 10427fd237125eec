/*
 * Exposes POST endpoints that save, list and bulk-import MHI scores and MHI categories, plus
 * dropdown lists, Excel templates and graph data. Most actions read the raw JSON request body,
 * deserialize it with Newtonsoft.Json, pass it to a freshly created ProgramMHIScoreDA, and wrap
 * the result in a CommonDataOut whose Data holds the serialized JSON after
 * Common.EncryptAPIData_unicode. The three upload actions work differently: they take claims from
 * the bearer token and fields from a multipart form, save the first file, read it into a DataSet,
 * validate it with a static ProgramMHIScoreDA converter, bulk-save it, and then run a follow-up
 * step chosen by LastUpdateType. The two graph actions forward to MyDashboardService instead. Most
 * actions log caught exceptions with Serilog and return a status 0 or -1 response instead of
 * rethrowing.
 */
using Asp.Versioning;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using System.Data;
using System.Net.Http.Headers;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Business.WellnessBE.SurveyBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// Every action requires a Bearer-authenticated caller and also runs the DecryptAPIRequest
    /// filter. The route template expands [controller] to "MHIScore" and [action] to the method
    /// name, so a call looks like api/v1.0/MHIScore/EmployeeMHIScoreList. Every action is
    /// POST-only, including the ones that only read data.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    public class MHIScoreController : ControllerBase
    {
        #region Global Variables and Constructors
        /// <summary>
        /// The connection string options passed to each ProgramMHIScoreDA, to the Common instance
        /// used by the upload actions, and to MyDashboardService.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        /// <summary>
        /// Supplies WebRootPath. The Excel templates and the upload directory are both resolved
        /// against it.
        /// </summary>
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Both accessor fields receive the injected IHttpContextAccessor and are passed to
        /// MyDashboardService together, _accessor first and _context second, matching that
        /// constructor's parameter order.
        /// </summary>
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// Only stores the injected services. Every data-access or service object is created later,
        /// on demand, by the properties below.
        /// </summary>
        public MHIScoreController(
            IOptions<ConnectionStrings> strConnectionString,
            IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor context,
            IHttpContextAccessor accessor,
            IConfiguration configuration,
            IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;
        }
        /// <summary>
        /// The expression body builds a new MyDashboardService on each access, so each graph action
        /// works with its own instance built from the stored options, accessors and environment.
        /// </summary>
        private MyDashboardService EmployeeExaminationServiceClient => new MyDashboardService(_strConnectionString, _accessor, _context, _webHostEnvironment);
        /// <summary>
        /// Each read of this property constructs a new ProgramMHIScoreDA, so no data-access state
        /// is carried from one action to another. The upload actions call its static Convert…
        /// methods on the class itself and use an instance only for the database calls.
        /// </summary>
        public ProgramMHIScoreDA _programMHIScoreDA => new ProgramMHIScoreDA(_strConnectionString);
        private clConn clConnObj => new clConn(_strConnectionString);
        #endregion

        #region MHIScore Add/Update Method Area

        /// <summary>
        /// Saves one MHI score row described by the JSON body. The integer returned by the data
        /// layer is reported back: any value above 0 becomes StatusCode 1 with "Record saved
        /// successfully", while 0 or a negative number becomes StatusCode 0 with "Couldn't save
        /// record". In both cases Data still carries that number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateMHIScore()
        {
            CommonDataOut CommonDataOutObj;
            string sJson = string.Empty;
            try
            {
                int intResult = 0;
                string JsonResult = string.Empty;
                ProgramMHIScoreRequest programMHIScoreRequest = null;
                // Disposing the reader also disposes Request.Body, so the body can be read only
                // once in this action. An empty body makes DeserializeObject return null, and that
                // null request is passed on to the data layer.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    JsonResult = await sr.ReadToEndAsync();
                    programMHIScoreRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramMHIScoreRequest>(JsonResult.ToString());
                }
                intResult = await _programMHIScoreDA.AddOrUpdateMHIScore(programMHIScoreRequest);
                // Example: a data-layer result of 7 gives Data holding the processed form of "7",
                // StatusCode 1 and "Record saved successfully". A result of 0 gives StatusCode 0
                // with the same kind of Data.
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(intResult)),
                    StatusCode = intResult > 0 ? 1 : 0,
                    StatusMessage = intResult > 0 ? "Record saved successfully" : "Couldn't save record"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                // Any failure while reading, deserializing or saving ends here. The code below
                // then returns StatusCode 0 with "Please try again" and leaves Data unset.
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Same flow as AddOrUpdateMHIScore, but the body is deserialized as a
        /// ProgramMHICategoryRequest and saved through AddOrUpdateMHICategory. The data layer's
        /// integer result again drives the 1/0 status and the message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateMHICategory()
        {
            CommonDataOut CommonDataOutObj;
            string sJson = string.Empty;
            try
            {
                int intResult = 0;
                string JsonResult = string.Empty;
                ProgramMHICategoryRequest programMHICategoryRequest = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    JsonResult = await sr.ReadToEndAsync();
                    programMHICategoryRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramMHICategoryRequest>(JsonResult.ToString());
                }
                intResult = await _programMHIScoreDA.AddOrUpdateMHICategory(programMHICategoryRequest);
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(intResult)),
                    StatusCode = intResult > 0 ? 1 : 0,
                    StatusMessage = intResult > 0 ? "Record saved successfully" : "Couldn't save record"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        #endregion
        #region MHIScore List Area
        /// <summary>
        /// Returns the employee MHI score rows that match the search JSON in the body. StatusCode
        /// is 1 only when at least one row comes back. An empty list still produces encrypted Data
        /// (an empty JSON array) with StatusCode 0 and "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeMHIScoreList()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                ProgramMHIScoreSearch requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramMHIScoreSearch>(sJson.ToString());
                }
                List<ProgramMHIScoreResponse> lt = await _programMHIScoreDA.EmployeeMHIScoreList(requestParam);
                // If the data layer returned null, lt.Count throws. The catch block then turns
                // that into the generic "Please try again" response instead of "No record
                // found!!!".
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lt)),
                    StatusCode = lt.Count > 0 ? 1 : 0,
                    StatusMessage = lt.Count > 0 ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        #endregion
        #region Dropdown Methods
        /// <summary>
        /// Dropdown source. Given a ProgramSearchRequest, it returns the programs for a category as
        /// SelectListItem entries, serialized as Text/Value objects. The success rule is the same
        /// as for the list actions: one or more items gives status 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListProgramByCategory()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                ProgramSearchRequest requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramSearchRequest>(sJson.ToString());
                }
                List<SelectListItem> lt = await _programMHIScoreDA.ListProgramByCategory(requestParam);
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lt)),
                    StatusCode = lt.Count > 0 ? 1 : 0,
                    StatusMessage = lt.Count > 0 ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Dropdown source for locations. It uses the same ProgramSearchRequest shape and the same
        /// count-based status as ListProgramByCategory, but calls ListLocationByUser on the data
        /// layer.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListLocationByUser()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                ProgramSearchRequest requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramSearchRequest>(sJson.ToString());
                }
                List<SelectListItem> lt = await _programMHIScoreDA.ListLocationByUser(requestParam);
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lt)),
                    StatusCode = lt.Count > 0 ? 1 : 0,
                    StatusMessage = lt.Count > 0 ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        #endregion
        #region MHIScoreUpdation and MHIScoreCategoryUpdation
        /// <summary>
        /// Saves a single MHIScoreUpdation. Unlike the plain save actions, the data layer decides
        /// both the status and the text. Item1 of the returned tuple is used directly as StatusCode
        /// and is also serialized into Data, and Item2 becomes StatusMessage, so any code and
        /// message the data layer defines reach the client unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MHIScoreUpdationAddOrUpdate()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                MHIScoreUpdation requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<MHIScoreUpdation>(sJson.ToString());
                }
                Tuple<int, string> tupple = await _programMHIScoreDA.MHIScoreUpdationAddOrUpdate(requestParam);
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(tupple.Item1)),
                    StatusCode = tupple.Item1,
                    StatusMessage = tupple.Item2
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // This failure message differs from the "Please try again" used by the simple save and
            // list actions. A client should rely on StatusCode 0, not the text, to detect failure.
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Category counterpart of MHIScoreUpdationAddOrUpdate. The body is deserialized as
        /// MHICategoryUpdation and saved through MHICategoryUpdationAddUpdate, and the tuple is
        /// mapped the same way: Item1 becomes the status and Data, and Item2 becomes the message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MHICategoryUpdationAddOrUpdate()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                MHICategoryUpdation requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<MHICategoryUpdation>(sJson.ToString());
                }
                Tuple<int, string> tupple = await _programMHIScoreDA.MHICategoryUpdationAddUpdate(requestParam);
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(tupple.Item1)),
                    StatusCode = tupple.Item1,
                    StatusMessage = tupple.Item2
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Loads either category update rows or score update rows with one ProgramMHIScoreSearch
        /// request. The InsertType field picks the source, and only one of the two lists is ever
        /// filled from the database.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMHIScoreUpdationList()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                // Both lists start empty so the branch not taken still has a valid, zero-count
                // list. The status expressions below read only the list that was chosen.
                List<MHIScoreUpdation> mHIScoreUpdation = new List<MHIScoreUpdation>();
                List<MHICategoryUpdation> mHICategoryUpdations = new List<MHICategoryUpdation>();

                ProgramMHIScoreSearch requestParam = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqObj = await sr.ReadToEndAsync();
                    string sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<ProgramMHIScoreSearch>(sJson.ToString());
                }
                // Only an InsertType equal to the Category enum value selects the category list.
                // Any other value, including 0 from a missing field, falls through to the score
                // update list. A null body makes requestParam null, so this line throws and the
                // generic failure response is returned.
                if (requestParam.InsertType == (short)EnumHelper.MHIScoreInsertType.Category)
                {
                    mHICategoryUpdations = await _programMHIScoreDA.GetMHIScoreCategoryList(requestParam);
                }
                else
                {
                    mHIScoreUpdation = await _programMHIScoreDA.GetMHIScoreUpdationList(requestParam);
                }

                // The list is cast to object so both branches of the conditional have the same
                // type. Newtonsoft still serializes the runtime list type, so the client receives
                // category rows or score rows according to InsertType.
                var data = requestParam.InsertType == (short)EnumHelper.MHIScoreInsertType.Category ? (object)mHICategoryUpdations : (object)mHIScoreUpdation;

                // The same InsertType test is repeated here so the count comes from the list that
                // was loaded. Example: InsertType=Category with 3 category rows gives StatusCode 1
                // and "Success". The same request with none gives StatusCode 0 and "No record
                // found!!!", with Data holding an empty array.
                CommonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)),
                    StatusCode = (requestParam.InsertType == (short)EnumHelper.MHIScoreInsertType.Category ? mHICategoryUpdations.Count : mHIScoreUpdation.Count) > 0 ? 1 : 0,
                    StatusMessage = (requestParam.InsertType == (short)EnumHelper.MHIScoreInsertType.Category ? mHICategoryUpdations.Count : mHIScoreUpdation.Count) > 0 ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Loads one score update record by Id. Of the request body only the Id property is used,
        /// and any other fields sent are ignored.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMHIScoreUpdation()
        {
            CommonDataOut CommonDataOutObj;
            try
            {
                MHIScoreUpdation requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<MHIScoreUpdation>(sJson.ToString());
                }
                // A missing Id deserializes to the property type's default and is passed as is. A
                // null body makes requestParam null, this dereference throws, and the
                // administrator-contact failure response is returned.
                MHIScoreUpdationWithCategory mHIScoreUpdation = await _programMHIScoreDA.GetMHIScoreUpdation(requestParam.Id);
                // Assigning the MHIScoreUpdationWithCategory result to the MHIScoreUpdation
                // variable reuses it for the null checks below. Newtonsoft serializes by runtime
                // type, so the members the subtype adds are still included in Data.
                requestParam = mHIScoreUpdation;
                // A null result from the data layer leaves Data null and reports StatusCode 0 with
                // "No record found!!!". This is the one read action here that leaves Data empty
                // when nothing is found.
                CommonDataOutObj = new CommonDataOut
                {
                    Data = requestParam != null ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(requestParam)) : null,
                    StatusCode = requestParam != null ? 1 : 0,
                    StatusMessage = requestParam != null ? "Success" : "No record found!!!"
                };
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Returns the employees of a location as a whole DataSet. Newtonsoft serializes a DataSet
        /// as an object whose properties are table names, each holding an array of row objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllEmployeeOfLocation()
        {
            CommonDataOut CommonDataOutObj;
            DataSet dataSet = new DataSet();
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                SearchEmployeeCodeForExport requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<SearchEmployeeCodeForExport>(sJson.ToString());
                }
                dataSet = await _programMHIScoreDA.GetAllEmployeeOfLocation(requestParam);
                // Success depends only on the first table. If table 0 has rows, every table in the
                // set is serialized into Data. If table 0 is empty, nothing is serialized even
                // when later tables have rows, and the response is StatusCode 0 with "No record
                // found!!!".
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dataSet));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                CommonDataOutObj = commonDataOut;
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            CommonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return CommonDataOutObj;
        }
        /// <summary>
        /// Builds a filled copy of the MHI score update Excel template. The body must be a JSON
        /// array of objects, each with an EmployeeCode property, which Newtonsoft turns into
        /// DataTable rows. The response is a plain JSON object with ExcelBase64 and ErrorList
        /// rather than a CommonDataOut, and on failure it is an object with StatusCode 0 and
        /// StatusMessage, so clients must handle both shapes.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> MHIScoreUpdationTemplateGet()
        {
            try
            {
                DataTable mutableTemplatesDT = new DataTable();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    // An empty body gives a null table, so the Rows access below throws and the
                    // error object is returned. An empty array gives a table with no rows, and the
                    // template is returned unfilled.
                    mutableTemplatesDT = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(data);
                }
                // Despite its name, this constant is the column index for ClosedXML's 1-based
                // Cell(row, column), so employee codes go into column A.
                const int EmployeeCode = 1;
                // The template is read from wwwroot/ContentTemplates/Template. If the file is
                // absent there, the XLWorkbook constructor throws and the caught message is
                // returned to the client.
                string filePath = Path.Combine(_webHostEnvironment.WebRootPath, "ContentTemplates", "Template", "MHI_Score_Updation.xlsx");
                var wb = new XLWorkbook(filePath);
                byte[] FileByteArray = new byte[10];

                using (wb)
                {
                    // Only the first worksheet, index 1 in ClosedXML, is filled.
                    IXLWorksheet workSheet = wb.Worksheet(1);

                    if (mutableTemplatesDT.Rows.Count > 0)
                    {
                        // Fill from Row 2 (skip header)
                        int startRowForEmployeeCode = 2;
                        // Rows are written in table order starting below the header. Example:
                        // codes E1, E2, E3 land in A2, A3 and A4. The table must have an
                        // EmployeeCode column, otherwise row["EmployeeCode"] throws on the first
                        // row. A DBNull value becomes an empty string.
                        foreach (DataRow row in mutableTemplatesDT.Rows)
                        {
                            workSheet.Cell(startRowForEmployeeCode, EmployeeCode).Value = row["EmployeeCode"]?.ToString();
                            startRowForEmployeeCode++;
                        }
                    }

                    // The workbook is saved to memory, not back to its path, so the template file
                    // on disk keeps its original content for the next request.
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        wb.SaveAs(memoryStream);
                        FileByteArray = memoryStream.ToArray();
                    }
                }

                // The JsonResult is serialized with Newtonsoft, which exposes the anonymous object
                // under its Value property. The two strings are then read back from x.Value
                // through dynamic access and placed into the JsonResult that is returned, so the
                // client gets ExcelBase64 holding the base64 workbook and an empty ErrorList.
                var jsonResult = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(FileByteArray), ErrorList = "" });
                string s = Newtonsoft.Json.JsonConvert.SerializeObject(jsonResult);
                dynamic x = Newtonsoft.Json.Linq.JObject.Parse(s);
                string ErrorList = x.Value.ErrorList.ToString();
                string ExcelBase64 = x.Value.ExcelBase64.ToString();
                return new JsonResult(new { ExcelBase64 = ExcelBase64, ErrorList = ErrorList });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The exception text is sent back to the caller, followed by ", Please try again".
                return new JsonResult(new { StatusCode = 0, StatusMessage = ex.Message + ", Please try again" });
            }
        }
        /// <summary>
        /// Same procedure as MHIScoreUpdationTemplateGet: the EmployeeCode values from the body go
        /// into column A from row 2, and the response has the same two shapes. The template it
        /// fills is MHI_Category_Update.xlsx.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> MHICategoryUpdationTemplateGet()
        {
            try
            {
                DataTable mutableTemplatesDT = new DataTable();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    mutableTemplatesDT = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(data);
                }
                const int EmployeeCode = 1;
                string filePath = Path.Combine(_webHostEnvironment.WebRootPath, "ContentTemplates", "Template", "MHI_Category_Update.xlsx");
                var wb = new XLWorkbook(filePath);
                byte[] FileByteArray = new byte[10];

                using (wb)
                {
                    IXLWorksheet workSheet = wb.Worksheet(1);

                    if (mutableTemplatesDT.Rows.Count > 0)
                    {
                        // Fill from Row 2 (skip header)
                        int startRowForEmployeeCode = 2;
                        foreach (DataRow row in mutableTemplatesDT.Rows)
                        {
                            workSheet.Cell(startRowForEmployeeCode, EmployeeCode).Value = row["EmployeeCode"]?.ToString();
                            startRowForEmployeeCode++;
                        }
                    }

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        wb.SaveAs(memoryStream);
                        FileByteArray = memoryStream.ToArray();
                    }
                }

                var jsonResult = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(FileByteArray), ErrorList = "" });
                string s = Newtonsoft.Json.JsonConvert.SerializeObject(jsonResult);
                dynamic x = Newtonsoft.Json.Linq.JObject.Parse(s);
                string ErrorList = x.Value.ErrorList.ToString();
                string ExcelBase64 = x.Value.ExcelBase64.ToString();
                return new JsonResult(new { ExcelBase64 = ExcelBase64, ErrorList = ErrorList });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { StatusCode = 0, StatusMessage = ex.Message + ", Please try again" });
            }
        }
        /// <summary>
        /// Same procedure as the other two template actions, applied to
        /// MHI_Category_Update_Using_Survey.xlsx. The body still needs an EmployeeCode column, and
        /// only column A is written.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> MHICategoryUpdationThroughSurveyTemplateGet()
        {
            try
            {
                DataTable mutableTemplatesDT = new DataTable();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    mutableTemplatesDT = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(data);
                }
                const int EmployeeCode = 1;
                string filePath = Path.Combine(_webHostEnvironment.WebRootPath, "ContentTemplates", "Template", "MHI_Category_Update_Using_Survey.xlsx");
                var wb = new XLWorkbook(filePath);
                byte[] FileByteArray = new byte[10];

                using (wb)
                {
                    IXLWorksheet workSheet = wb.Worksheet(1);

                    if (mutableTemplatesDT.Rows.Count > 0)
                    {
                        // Fill from Row 2 (skip header)
                        int startRowForEmployeeCode = 2;
                        foreach (DataRow row in mutableTemplatesDT.Rows)
                        {
                            workSheet.Cell(startRowForEmployeeCode, EmployeeCode).Value = row["EmployeeCode"]?.ToString();
                            startRowForEmployeeCode++;
                        }
                    }

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        wb.SaveAs(memoryStream);
                        FileByteArray = memoryStream.ToArray();
                    }
                }

                var jsonResult = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(FileByteArray), ErrorList = "" });
                string s = Newtonsoft.Json.JsonConvert.SerializeObject(jsonResult);
                dynamic x = Newtonsoft.Json.Linq.JObject.Parse(s);
                string ErrorList = x.Value.ErrorList.ToString();
                string ExcelBase64 = x.Value.ExcelBase64.ToString();
                return new JsonResult(new { ExcelBase64 = ExcelBase64, ErrorList = ErrorList });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { StatusCode = 0, StatusMessage = ex.Message + ", Please try again" });
            }
        }
        #endregion
        #region Import MHI Score
        /// <summary>
        /// Bulk-imports MHI scores from an uploaded Excel file sent as multipart form data. Status
        /// codes: -1 for missing parameters, a missing file, a failed save or any exception; -2 for
        /// a rejected extension; -3 for an empty sheet or validation errors; 1 for success. Each
        /// early exit still puts an encrypted empty JSON string in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string sJson = string.Empty;
            int intResult = 0;
            List<ImportBulkMHIScore> mHIScorelistInput = new List<ImportBulkMHIScore>();
            try
            {
                short intOrgId = 0;
                // The organisation and user come from token claims, not from the form. A missing
                // claim leaves 0, which fails the check below. A non-numeric value, or one outside
                // the short range such as "40000", throws in Convert and ends in the catch block
                // with -1.
                if (!string.IsNullOrWhiteSpace(User.FindFirst("OrgId")?.Value)) { intOrgId = Convert.ToInt16(User.FindFirst("OrgId")?.Value); }

                long intUID = 0;
                if (!string.IsNullOrWhiteSpace(User.FindFirst("UserId")?.Value)) { intUID = Convert.ToInt64(User.FindFirst("UserId")?.Value); }

                short intInsertType = 0;
                // Request.Form parses the body as form data. If the request is not a form content
                // type, ASP.NET Core throws here and the catch block reports "Error on loading".
                if (!string.IsNullOrWhiteSpace((string)Request.Form["InsertType"])) { intInsertType = Convert.ToInt16((string)Request.Form["InsertType"]); }

                int intLocationId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LocationId"])) { intLocationId = Convert.ToInt32((string)Request.Form["LocationId"]); }

                short intLastUpdateType = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LastUpdateType"])) { intLastUpdateType = Convert.ToInt16((string)Request.Form["LastUpdateType"]); }

                int intRoundGroupId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["RoundGroupId"])) { intRoundGroupId = Convert.ToInt32((string)Request.Form["RoundGroupId"]); }

                // Every value except LastUpdateType must be positive. LastUpdateType may stay 0,
                // which only means the optional follow-up step below is skipped. Example: OrgId 5,
                // UserId 10, InsertType 2, LocationId 14 and no RoundGroupId stops here with -1.
                if (intOrgId <= 0 || intUID <= 0 || intInsertType <= 0 || intLocationId <= 0 || intRoundGroupId <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Error on loading";
                    return commonDataOutObj;
                }

                // These values describe the import as a whole and are passed to every bulk
                // data-layer call below, together with the validated rows.
                ImportBulkMHIScoreRequest importBulkMHIScoreRequest = new ImportBulkMHIScoreRequest
                {
                    OrgId = intOrgId,
                    UserId = intUID,
                    InsertType = intInsertType,
                    LocationId = intLocationId,
                    LastUpdateType = intLastUpdateType,
                    RoundGroupId = intRoundGroupId
                };

                // Only the form's first file is processed, and any further files are ignored.
                if (Request.Form.Files.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }

                IFormFile file = Request.Form.Files[0];

                // The extension check uses the client-supplied file name before anything is
                // written to disk.
                bool isValidExtension = Common.ValidateDefaultExtension(file.FileName);
                if (!isValidExtension)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -2;
                    commonDataOutObj.StatusMessage = "Invalid file extension, Please try again";
                    return commonDataOutObj;
                }
                // The file is stored under the web root, in the directory returned by
                // Common.CommonUploadDirectory.
                string path = Common.CommonUploadDirectory();
                string webRoot = _webHostEnvironment.WebRootPath;
                string newPath = Path.Combine(webRoot, path);
                Common common = new Common(_strConnectionString, null);
                // The stored name comes from the Content-Disposition header with its surrounding
                // quotes trimmed. Path.GetFileName keeps only the last path segment, so any
                // directory part the client sent is dropped.
                string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                await common.UploadImage(fileName, file, newPath);
                string fullpath = Path.Combine(newPath, fileName);

                // The existence check confirms the upload call produced the file at the expected
                // path before it is parsed.
                if (!System.IO.File.Exists(fullpath))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }
                // The file must yield a DataSet whose first table has at least one row. A null
                // set, no tables, or a header-only sheet all return -3 "No data available in
                // file".
                DataSet dataSet = ExportToExcelCommon.ReadExcelDataSet(fullpath);
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = "No data available in file";
                    return commonDataOutObj;
                }
                // Parsing and validation happen on the static converter, before anything is saved.
                // When it fails, all collected errors are joined with newlines into StatusMessage,
                // so the client sees every row problem in one response, and no data is written.
                BulkImportResult<ImportBulkMHIScore> importResult = ProgramMHIScoreDA.ConvertAndValidateMHIScore(dataSet.Tables[0]);
                if (!importResult.IsSuccess)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = string.Join(Environment.NewLine, importResult.Errors);
                    return commonDataOutObj;
                }

                // A result of 0 or less is reported as -1, and the follow-up step is not
                // attempted.
                intResult = await _programMHIScoreDA.AddOrUpdateMHIScoreUpdationBulk(importBulkMHIScoreRequest, importResult.Data);
                if (intResult <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldn't updated MHI Score successfully";
                    return commonDataOutObj;
                }

                // The category bulk step runs only when LastUpdateType equals MHI_Manual, and only
                // after the score save has returned a positive count. Its result replaces Data. If
                // this second call throws, the catch block reports -1 even though the score rows
                // were already saved.
                if (importBulkMHIScoreRequest.LastUpdateType == (short)EnumHelper.ProgramMHIOprSource.MHI_Manual)
                {
                    var resultMHIScoreResponse = await _programMHIScoreDA.AddOrUpdateMHIScoreCategoryBulk(importBulkMHIScoreRequest, importResult.Data);
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(resultMHIScoreResponse));
                }
                else
                {
                    // Without the follow-up step, Data carries the saved count as a JSON string.
                    // Example: 12 saved rows serialize to "12", with quotes, before encryption.
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(intResult.ToString()));
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "MHI Score updated successfully";

                return commonDataOutObj;

            }
            catch (Exception ex)
            {
                // Exceptions from any stage, including claim or form parsing, end here with -1 and
                // "Error on loading". The catch overwrites whatever the response object held
                // before.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Category version of UploadFile, with the same parameter checks, file handling and status
        /// codes. The sheet is converted with ConvertAndValidateMHIScoreThroughCategory into
        /// ImportBulkMHIScoreCategory rows and saved with AddOrUpdateMHICategoryUpdationBulk, and
        /// the messages refer to MHI Category.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFileThroughCategory()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string sJson = string.Empty;
            int intResult = 0;
            List<ImportBulkMHIScore> mHIScorelistInput = new List<ImportBulkMHIScore>();
            try
            {
                short intOrgId = 0;
                if (!string.IsNullOrWhiteSpace(User.FindFirst("OrgId")?.Value)) { intOrgId = Convert.ToInt16(User.FindFirst("OrgId")?.Value); }

                long intUID = 0;
                if (!string.IsNullOrWhiteSpace(User.FindFirst("UserId")?.Value)) { intUID = Convert.ToInt64(User.FindFirst("UserId")?.Value); }

                short intInsertType = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["InsertType"])) { intInsertType = Convert.ToInt16((string)Request.Form["InsertType"]); }

                int intLocationId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LocationId"])) { intLocationId = Convert.ToInt32((string)Request.Form["LocationId"]); }

                short intLastUpdateType = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LastUpdateType"])) { intLastUpdateType = Convert.ToInt16((string)Request.Form["LastUpdateType"]); }

                int intRoundGroupId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["RoundGroupId"])) { intRoundGroupId = Convert.ToInt32((string)Request.Form["RoundGroupId"]); }

                if (intOrgId <= 0 || intUID <= 0 || intInsertType <= 0 || intLocationId <= 0 || intRoundGroupId <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Error on loading";
                    return commonDataOutObj;
                }

                ImportBulkMHIScoreRequest importBulkMHIScoreRequest = new ImportBulkMHIScoreRequest
                {
                    OrgId = intOrgId,
                    UserId = intUID,
                    InsertType = intInsertType,
                    LocationId = intLocationId,
                    LastUpdateType = intLastUpdateType,
                    RoundGroupId = intRoundGroupId
                };

                if (Request.Form.Files.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }

                IFormFile file = Request.Form.Files[0];

                bool isValidExtension = Common.ValidateDefaultExtension(file.FileName);
                if (!isValidExtension)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -2;
                    commonDataOutObj.StatusMessage = "Invalid file extension, Please try again";
                    return commonDataOutObj;
                }
                string path = Common.CommonUploadDirectory();
                string webRoot = _webHostEnvironment.WebRootPath;
                string newPath = Path.Combine(webRoot, path);
                Common common = new Common(_strConnectionString, null);
                string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                await common.UploadImage(fileName, file, newPath);
                string fullpath = Path.Combine(newPath, fileName);

                if (!System.IO.File.Exists(fullpath))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }
                DataSet dataSet = ExportToExcelCommon.ReadExcelDataSet(fullpath);
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = "No data available in file";
                    return commonDataOutObj;
                }
                // Validation errors from the category converter are reported as -3 with
                // newline-joined messages. No save is attempted.
                BulkImportResult<ImportBulkMHIScoreCategory> importResult = ProgramMHIScoreDA.ConvertAndValidateMHIScoreThroughCategory(dataSet.Tables[0]);
                if (!importResult.IsSuccess)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = string.Join(Environment.NewLine, importResult.Errors);
                    return commonDataOutObj;
                }

                intResult = await _programMHIScoreDA.AddOrUpdateMHICategoryUpdationBulk(importBulkMHIScoreRequest, importResult.Data);
                if (intResult <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldn't updated MHI Category successfully";
                    return commonDataOutObj;
                }
                // Here the follow-up is AssignMHIProgramCategoryBulk, which runs only when
                // LastUpdateType equals Category_Manual and the category save returned a positive
                // count. Its result becomes Data. Otherwise Data holds the saved count as a
                // string.
                if (importBulkMHIScoreRequest.LastUpdateType == (short)EnumHelper.ProgramMHIOprSource.Category_Manual)
                {
                    var resultMHIScoreResponse = await _programMHIScoreDA.AssignMHIProgramCategoryBulk(importBulkMHIScoreRequest, importResult.Data);
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(resultMHIScoreResponse));
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(intResult.ToString()));
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "MHI Category updated successfully";

                return commonDataOutObj;

            }
            catch (Exception ex)
            {
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Survey version of UploadFile, with the same parameter checks, file handling and status
        /// codes. The sheet is converted into ImportBulkMHISurvey rows and saved with
        /// AddOrUpdateMHIScoreThroughSurvey.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFileThroughSurvey()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string sJson = string.Empty;
            int intResult = 0;
            List<ImportBulkMHIScore> mHIScorelistInput = new List<ImportBulkMHIScore>();
            try
            {
                short intOrgId = 0;
                if (!string.IsNullOrWhiteSpace(User.FindFirst("OrgId")?.Value)) { intOrgId = Convert.ToInt16(User.FindFirst("OrgId")?.Value); }

                long intUID = 0;
                if (!string.IsNullOrWhiteSpace(User.FindFirst("UserId")?.Value)) { intUID = Convert.ToInt64(User.FindFirst("UserId")?.Value); }

                short intInsertType = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["InsertType"])) { intInsertType = Convert.ToInt16((string)Request.Form["InsertType"]); }

                int intLocationId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LocationId"])) { intLocationId = Convert.ToInt32((string)Request.Form["LocationId"]); }

                short intLastUpdateType = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["LastUpdateType"])) { intLastUpdateType = Convert.ToInt16((string)Request.Form["LastUpdateType"]); }

                int intRoundGroupId = 0;
                if (!string.IsNullOrWhiteSpace((string)Request.Form["RoundGroupId"])) { intRoundGroupId = Convert.ToInt32((string)Request.Form["RoundGroupId"]); }

                if (intOrgId <= 0 || intUID <= 0 || intInsertType <= 0 || intLocationId <= 0 || intRoundGroupId <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Error on loading";
                    return commonDataOutObj;
                }

                ImportBulkMHIScoreRequest importBulkMHIScoreRequest = new ImportBulkMHIScoreRequest
                {
                    OrgId = intOrgId,
                    UserId = intUID,
                    InsertType = intInsertType,
                    LocationId = intLocationId,
                    LastUpdateType = intLastUpdateType,
                    RoundGroupId = intRoundGroupId
                };

                if (Request.Form.Files.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }

                IFormFile file = Request.Form.Files[0];

                bool isValidExtension = Common.ValidateDefaultExtension(file.FileName);
                if (!isValidExtension)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -2;
                    commonDataOutObj.StatusMessage = "Invalid file extension, Please try again";
                    return commonDataOutObj;
                }
                string path = Common.CommonUploadDirectory();
                string webRoot = _webHostEnvironment.WebRootPath;
                string newPath = Path.Combine(webRoot, path);
                Common common = new Common(_strConnectionString, null);
                string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                await common.UploadImage(fileName, file, newPath);
                string fullpath = Path.Combine(newPath, fileName);

                if (!System.IO.File.Exists(fullpath))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldm't find file, Please try again";
                    return commonDataOutObj;
                }
                DataSet dataSet = ExportToExcelCommon.ReadExcelDataSet(fullpath);
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = "No data available in file";
                    return commonDataOutObj;
                }
                // A failed survey conversion returns -3 with every error joined by newlines, and
                // nothing is saved.
                BulkImportResult<ImportBulkMHISurvey> importResult = ProgramMHIScoreDA.ConvertAndValidateMHIScoreThroughSurvey(dataSet.Tables[0]);
                if (!importResult.IsSuccess)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -3;
                    commonDataOutObj.StatusMessage = string.Join(Environment.NewLine, importResult.Errors);
                    return commonDataOutObj;
                }

                intResult = await _programMHIScoreDA.AddOrUpdateMHIScoreThroughSurvey(importBulkMHIScoreRequest, importResult.Data);
                if (intResult <= 0)
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Couldn't updated MHI Score successfully";
                    return commonDataOutObj;
                }

                // AssignMHIProgramCategorySurveyBulk runs only when LastUpdateType equals
                // Survey_Manual, after a positive save result, and its result is returned in Data.
                // Any other LastUpdateType returns the saved count as a string.
                if (importBulkMHIScoreRequest.LastUpdateType == (short)EnumHelper.ProgramMHIOprSource.Survey_Manual)
                {
                    var resultMHIScoreResponse = await _programMHIScoreDA.AssignMHIProgramCategorySurveyBulk(importBulkMHIScoreRequest, importResult.Data);
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(resultMHIScoreResponse));
                }
                else
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(intResult.ToString()));
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "MHI Score updated successfully";

                return commonDataOutObj;

            }
            catch (Exception ex)
            {
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(string.Empty));
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Serilog.Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        #endregion
        #region From Examination to MHIScore
        /// <summary>
        /// Forwards an EmployeeExaminationGraphIn request to
        /// MyDashboardService.GetMHIParameterGraph. The service's own StatusCode and StatusMessage
        /// are copied onto the response, and the whole GraphResult, status fields included, is also
        /// serialized into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMHIParameterGraph()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            GraphResult response = new GraphResult();
            EmployeeExaminationGraphIn requestParam = new EmployeeExaminationGraphIn();
            try
            {
                string sJson = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    sJson = body;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeExaminationGraphIn>(sJson.ToString());
                }
                response = await EmployeeExaminationServiceClient.GetMHIParameterGraph(requestParam);
                CommonDataOutObj.StatusCode = response.StatusCode;
                CommonDataOutObj.StatusMessage = response.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response));
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                // After a logged exception the method returns the CommonDataOut created at the
                // start. This method sets none of its properties on that path, unlike the other
                // actions, which build an explicit failure response.
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// Same forwarding pattern as GetMHIParameterGraph, calling GetMHIProgramHistoryGraph on a
        /// new MyDashboardService. The same untouched CommonDataOut is returned when an exception
        /// is caught.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMHIProgramHistoryGraph()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            GraphResult response = new GraphResult();
            EmployeeExaminationGraphIn requestParam = new EmployeeExaminationGraphIn();
            try
            {
                string sJson = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    sJson = body;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeExaminationGraphIn>(sJson.ToString());
                }
                response = await EmployeeExaminationServiceClient.GetMHIProgramHistoryGraph(requestParam);
                CommonDataOutObj.StatusCode = response.StatusCode;
                CommonDataOutObj.StatusMessage = response.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response));
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        /// <summary>
        /// Passes a BulkMHIFromExaminationIn body to UpdateMHIScoreFromExamination and returns the
        /// data layer's ImportBulkMHIScoreResponse in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateMHIScoreFromExamination()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            ImportBulkMHIScoreResponse response = new ImportBulkMHIScoreResponse();
            try
            {
                BulkMHIFromExaminationIn requestParam = null;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqObj = await sr.ReadToEndAsync();
                    string sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<BulkMHIFromExaminationIn>(sJson.ToString());
                }
                response = await _programMHIScoreDA.UpdateMHIScoreFromExamination(requestParam);
                commonDataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response));
                // StatusCode is 1 whenever the data-layer call returns without throwing, because
                // this action does not inspect the response contents. Any per-row outcome the
                // client needs has to be read from Data.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "MHI Score updated successfully";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            commonDataOut = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator."
            };
            return commonDataOut;
        }
        #endregion
        /// <summary>
        /// Loads the round group master data for the request, which is deserialized as an
        /// AssignHealthPackage. Both a false result from the check below and any exception end at
        /// the same status 0 "Please try again" response at the end of the method.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {
            try
            {
                AssignHealthPackage requestParam = null;
                string sJson = string.Empty;
                string reqObj = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    reqObj = await sr.ReadToEndAsync();
                    sJson = reqObj;
                    requestParam = Newtonsoft.Json.JsonConvert.DeserializeObject<AssignHealthPackage>(sJson.ToString());
                }
                DataSet dsInput = await _programMHIScoreDA.LoadRoundGroupMaster(requestParam);
                // Success is returned only when Common.CheckDsIsNull returns true for the loaded
                // DataSet. In that case the whole set is serialized into Data with StatusCode 1.
                if (Common.CheckDsIsNull(dsInput))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsInput)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after an exception or when the check above returns false. Data is not set on
            // this path.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
