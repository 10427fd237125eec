/*
 * Backs a page that adds OCR name mappings for a test parameter. On construction it resolves the
 * connection string, the screen title and the create and delete permission flags. A GET fills the
 * standard-value dropdown, one POST handler returns standard-value type data as JSON, and another
 * upserts a parameter's similar names and list parameters and reports a numeric status. Every
 * database call goes through an OCRReaderDB built from the stored connection string, app settings
 * and configuration.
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
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LordeFen.Web.Pages.Pages.Examination.TestParameterMapping
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Both flags stay false unless GetPermission runs to completion in the constructor, so a
        /// failure there leaves the page without create or delete rights.
        /// </summary>
        public bool AllowCreate = false;
        public bool AllowDelete = false;

        public CreateModel(
            Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is only logged, so the page is still constructed, with ScreenName
            // left null and both permission flags false if the failure came early enough.
            try
            {

                Configuration = configuration;
                strConnectionString = getconnectionstring(configuration);


                // SetScreenTitle receives the connection string resolved on the line above, so
                // that assignment must come first.
                this.ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.TestParameterMapping, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {


            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.TestParameterMapping, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.TestParameterMapping, PermissionType.Delete);

        }
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> _appSetting;

        public string ScreenName { get; set; }


        [BindProperty]
        public List<SelectListItem> StandardValue { get; set; }
        [BindProperty]
        public string? StandardValueId { get; set; }
        [BindProperty]
        public string SimilarValue { get; set; }

        public IConfiguration Configuration { get; }

        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Each read builds a new OCRReaderDB; nothing is cached between calls, so each handler
        /// call below works on its own instance.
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
            StandardValue = await _OCRReaderDB.TestParameterMasterList();

        }



        public async Task<IActionResult> OnPostCheckStandardValueType()
        {

            try
            {
                DataSet ds = await _OCRReaderDB.CheckStandardValueType();

                // The DataSet is serialized to a string first, so JsonResult encodes that string
                // again and the client receives a JSON string literal that it must parse a second
                // time.
                var json = ConvertDataSetToJson(ds);

                return new JsonResult(json);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return BadRequest(ex.Message);
            }
        }
        private string ConvertDataSetToJson(DataSet dataSet)
        {

            var result = JsonConvert.SerializeObject(dataSet, Formatting.None);

            return result;
        }

        /// <summary>
        /// Returns ApiResult 1 when every similar-name and list-parameter upsert reports a positive
        /// result, -2 when the model is invalid, paramId is not positive or either list is empty,
        /// and -3 on an exception or when any upsert returns zero or less. Upserts run one at a
        /// time, and this method does not undo those that succeeded when a later one fails.
        /// </summary>
        public async Task<ActionResult> OnPostAddTestParameter([FromBody] AddTestParameterForOCR addTestParameterForOCR)
        {
            int similarNameTotal = 0;
            int listparamTotal = 0;
            int upsertedSimilarNameTotal = 0;
            int upsertedlistparamTotal = 0;

            try
            {
                if (ModelState.IsValid && addTestParameterForOCR.paramId > 0 && addTestParameterForOCR.addSimilarNameForOCRs.Count > 0 && addTestParameterForOCR.addParamListForOCRs.Count > 0)
                {
                    // The expected totals are taken before the loops so they can be compared with
                    // the success counts at the end.
                    similarNameTotal = addTestParameterForOCR.addSimilarNameForOCRs.Count;
                    listparamTotal = addTestParameterForOCR.addParamListForOCRs.Count;

                    foreach (var item in addTestParameterForOCR.addSimilarNameForOCRs)
                    {
                        var upsertSimilarName = await _OCRReaderDB.UpsertOCRSimilarName(addTestParameterForOCR.paramId, 0, item);

                        if (upsertSimilarName > 0)
                        {
                            upsertedSimilarNameTotal = upsertedSimilarNameTotal + 1;
                        }
                    }

                    foreach (var item in addTestParameterForOCR.addParamListForOCRs)
                    {

                        // The names are joined into one comma-separated string, for example ["Hb",
                        // "HGB"] becomes "Hb, HGB"; a null list becomes an empty string.
                        string ListParam = item.ListParamName == null ? string.Empty : string.Join(", ", item.ListParamName);

                        var listparam = await _OCRReaderDB.UpsertOCRListParam(addTestParameterForOCR.paramId, 0, item.ListStandardParam, ListParam);

                        if (listparam > 0)
                        {
                            upsertedlistparamTotal = upsertedlistparamTotal + 1;
                        }
                    }

                    // Example: with 3 similar names and 2 list parameters, if one similar-name
                    // upsert returns 0 the count is 2 of 3, this check fails and control falls
                    // through to the -3 return below.
                    if(similarNameTotal == upsertedSimilarNameTotal && listparamTotal == upsertedlistparamTotal)
                    {
                        return new JsonResult(new ApiResult<int>(1));
                    }
                }
                else
                {
                    return new JsonResult(new ApiResult<int>(-2));
                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new ApiResult<int>(-3));
            }
            // Reached only when the input passed validation but at least one upsert did not report
            // success.
            return new JsonResult(new ApiResult<int>(-3));
        }

        public class TestParameters
        {
            public string new_std_value { get; set; }
            public string new_similar_value { get; set; }
        }
    }
}
