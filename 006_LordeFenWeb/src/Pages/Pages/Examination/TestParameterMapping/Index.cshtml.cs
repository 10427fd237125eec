/*
 * Backs the page that lists and filters the OCR mappings of test parameters. The constructor
 * resolves the connection string, screen title and create permission. GET and the plain POST both
 * reload the test-parameter dropdown and then call OnGetTestParameterMapperValues, which fetches
 * rows from OCRReaderDB, folds them into TestParameter objects with ConvertToTestParameter and
 * stores them in TestParameterMappingList for the view. That handler also serves direct requests,
 * returning the mapped list or a status code inside an ApiResult, and a separate POST handler
 * returns standard-value type data as a JSON string.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using SkiaSharp;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Data;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LordeFen.Web.Pages.Pages.Examination.TestParameterMapping
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Stays false unless GetPermission runs to completion in the constructor.
        /// </summary>
        public bool AllowCreate = false;

        public IndexModel(
            Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment ,IHttpContextAccessor _httpContextAccessor, IConfiguration configuration) : base(_httpContextAccessor, _strConnectionString)
        {
            // Any exception here is only logged, so the page is still constructed, possibly
            // without its screen title, environment or permission set.
            try
            {
                this.httpContextAccessor = _httpContextAccessor;

                strConnectionString = getconnectionstring(configuration);

                this.ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.TestParameterMapping, strConnectionString);
                Configuration = configuration;
                env = hostingEnvironment;
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> _appSetting;
        private readonly IWebHostEnvironment env;

        public IHttpContextAccessor httpContextAccessor;

        public string ScreenName { get; set; }


        [BindProperty]
        public List<SelectListItem> CodeValue { get; set; }
        [BindProperty]
        public int TestParameterId { get; set; }
        [BindProperty]
        public List<SelectListItem> StandardValue { get; set; }
        [BindProperty]
        public string params_similar { get; set; }
        [BindProperty]
        public string paramsStd { get; set; }
        [BindProperty]
        public int paramsStdId { get; set; }
        /// <summary>
        /// Set only as a side effect of OnGetTestParameterMapperValues when rows are found; when
        /// none come back it is left as it was.
        /// </summary>
        [BindProperty]
        public List<TestParameter> TestParameterMappingList { get; set; }
        [BindProperty]
        public TestParameterMapper TestParameterMapping { get; set; }
        public IConfiguration Configuration { get; }

        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Each read builds a new OCRReaderDB; nothing is cached between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OCRReaderDB _OCRReaderDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OCRReaderDB(strConnectionString, _appSetting,Configuration);
            }
        }

        public async Task OnGet()
        {
            try
            {
                CodeValue = await _OCRReaderDB.TestParameterMasterList();

                // Called for its side effect on TestParameterMappingList; the JsonResult it
                // returns is discarded, and 0 is passed unchanged to ListOCRTestParameterDetail.
                await OnGetTestParameterMapperValues(0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The page still renders after this, with whatever was loaded before the failure.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        private void GetPermission()
        {


            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.TestParameterMapping, PermissionType.Create);
        }

        public async Task<IActionResult> OnPostCheckStandardValueType()
        {

            try
            {
                DataSet ds = await _OCRReaderDB.CheckStandardValueType();

                // The DataSet becomes a string first, so JsonResult encodes it again and the
                // client gets a JSON string literal to parse a second time.
                var json = ConvertDataSetToJson(ds);

                return new JsonResult(json);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one does not log the exception; it only returns
                // its message as a 400 response.
                return BadRequest(ex.Message);
            }
        }

        private string ConvertDataSetToJson(DataSet dataSet)
        {

            var result = JsonConvert.SerializeObject(dataSet, Formatting.None);

            return result;
        }

        /// <summary>
        /// Returns code 200 with the mapped list, 204 with an empty string when the fetch yields
        /// null or no rows, or an error message on an exception. These codes sit inside the
        /// ApiResult body, while the response itself keeps the default status of a JsonResult.
        /// </summary>
        public async Task<JsonResult> OnGetTestParameterMapperValues(int testParameterId = 0)
        {


            List<ViewOCRTestParameter> OCRtestparameter = new List<ViewOCRTestParameter>();
            List<TestParameter> OCRtestparammapping = new List<TestParameter>();


            try
            {
                OCRtestparameter = await _OCRReaderDB.ListOCRTestParameterDetail(testParameterId);
                if (OCRtestparameter != null && OCRtestparameter.Count > 0)
                {
                    OCRtestparammapping = ConvertToTestParameter(OCRtestparameter);

                    TestParameterMappingList = OCRtestparammapping;

                    return new JsonResult(new ApiResult<List<TestParameter>, int>(OCRtestparammapping, 200));
                }
                else
                {
                    return new JsonResult(new ApiResult<string, int>("", 204));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new ApiResult<string>("Error on loading data"));
            }
        }

        /// <summary>
        /// The dropdown is not kept between requests, so it is reloaded before the mappings are
        /// fetched for the bound TestParameterId.
        /// </summary>
        public async Task OnPost()
        {
            CodeValue = await _OCRReaderDB.TestParameterMasterList();

            await OnGetTestParameterMapperValues(TestParameterId);

            return;
        }
        /// <summary>
        /// Maps each source row to one TestParameter, copying its id and name and collecting its
        /// similar values and list parameters with duplicates removed. Deduplication happens only
        /// within a single source item, so two source items with the same TestParamId still produce
        /// two entries.
        /// </summary>
        public List<TestParameter> ConvertToTestParameter(List<ViewOCRTestParameter> source)
        {

            List<TestParameter> res = new List<TestParameter>();
            try
            {
                res = new List<TestParameter>();
                foreach (var parameter in source)
                {
                    // Create a new TestParameter instance
                    var testParameter = new TestParameter
                    {
                        std_id = parameter.TestParamId,
                        std_value = parameter.TestParamName,
                        similar_values = new List<SimilarValue>(),
                        list_params = new List<ListParam>()
                    };

                    // Handle similar values and avoid duplicates
                    foreach (var similarValue in parameter.SimilarValue)
                    {
                        // Example: similar values (5, Hb), (5, Hb), (6, HGB) give two entries,
                        // because a value is skipped only when both id and name match one already
                        // added. Each check scans the list built so far.
                        bool exists = false;
                        foreach (var existingSimilarValue in testParameter.similar_values)
                        {
                            if (existingSimilarValue.similar_id == similarValue.SimilarTestId &&
                                existingSimilarValue.similar_value == similarValue.SimilarTestName)
                            {
                                exists = true;
                                break;
                            }
                        }

                        if (!exists)
                        {
                            testParameter.similar_values.Add(new SimilarValue
                            {
                                similar_id = similarValue.SimilarTestId,
                                similar_value = similarValue.SimilarTestName
                            });
                        }
                    }

                    // Handle list parameters and avoid duplicates
                    foreach (var listParam in parameter.ListParam)
                    {
                        // A list parameter counts as a duplicate only when its id, similar text
                        // and standard text all match an entry already added.
                        bool exists = false;
                        foreach (var existingListParam in testParameter.list_params)
                        {
                            if (existingListParam.params_id == listParam.ListParamId &&
                                existingListParam.params_similar == listParam.SimilarParam &&
                                existingListParam.params_std == listParam.StandardParam)
                            {
                                exists = true;
                                break;
                            }
                        }

                        if (!exists)
                        {
                            testParameter.list_params.Add(new ListParam
                            {
                                params_id = listParam.ListParamId,
                                params_std = listParam.StandardParam,
                                params_similar = listParam.SimilarParam
                            });
                        }
                    }

                    // Add the test parameter to the result list
                    res.Add(testParameter);
                }

                return res;
            }
            catch (Exception ex)
            {
                // After logging, the parameters converted before the failure are returned, so the
                // caller may get a partial list instead of an error.
                Serilog.Log.Error(ex, ex.Message);
            }
            return res;


        }
    }
}
