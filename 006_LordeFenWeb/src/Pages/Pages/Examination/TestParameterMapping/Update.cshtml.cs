/*
 * Serves the page for editing how one OCR test parameter is mapped: its standard name, the similar
 * names that map to it, and a pair of list params treated as positive and negative. OnGet loads
 * the standard-value dropdown first and then, for a positive decoded id, fills the bound
 * properties through getSelectTestParameterMaster, which flattens the database view with
 * ConvertToTestParameter. OnPostUpdateTestParameter takes a JSON body, removes stored similar
 * names the client no longer sends, upserts every posted entry and answers with a numeric
 * JsonResult code. OnPostDeleteSimilarValues removes a standard's similar names and list params,
 * then redirects to Index with a TempData message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using static LordeFen.Web.Pages.Pages.Examination.TestParameterMapping.UpdateModel;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.TestParameterMapping
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set only by GetPermission, which only OnGet calls, so both flags stay false during the
        /// post handlers.
        /// </summary>
        public bool AllowEdit;
        public bool AllowDelete;
        public string ScreenName { get; set; }
        [BindProperty]
        public int Id { get; set; }
        /// <summary>
        /// Holds the decoded id string as received, even when it does not parse to a positive
        /// number.
        /// </summary>
        public string? MainId { get; set; }
        public string? flag { get; set;}
        /// <summary>
        /// String forms of NegativeParamListId and PositiveParamListId, filled together with them
        /// when details load.
        /// </summary>
        public string? testIdNegative { get; set; }
        public string? testIdPositive { get; set; }
        public string? standardValue { get; set; }

        [BindProperty]
        public List<SelectListItem> StandardValue { get; set; }
        [BindProperty]
        public string StandardValueId { get; set; }

        [BindProperty]
        public List<SelectListItem> CodeValue { get; set; }
       
        [BindProperty]
        public List<SimilarValue> SimilarValue { get; set; }
        [BindProperty]
        public List<ListParam> paramslist { get; set; }
        [BindProperty]
        public TestParameterMapper TestParameterMapper { get; set; }
        [BindProperty]
        public string? params_similar { get; set; }
        [BindProperty]
        public string? paramsStd { get; set; }
        [BindProperty]
        public int paramsStdId { get; set; }
        [BindProperty]
        public string? PositiveParamList { get; set; }
        [BindProperty]
        public string? NegativeParamList { get; set; }
        [BindProperty]
        public string? PositiveParamTitle { get; set; }
        [BindProperty]
        public string? NegativeParamTitle { get; set; }
        [BindProperty]
        public int PositiveParamListId { get; set; }
        [BindProperty]
        public int NegativeParamListId { get; set; }
        public List<TestParameter> TestParameterslist { get; set; }
        
        private readonly IOptions<AppSettings> _appSetting = null;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Every read builds a new OCRReaderDB, so each database call in a handler runs on its own
        /// instance, using whatever strConnectionString, _appSetting and Configuration hold at that
        /// moment.
        /// </summary>
        public OCRReaderDB _OCRReaderDB
        {
            get
            {
                return new OCRReaderDB(strConnectionString, _appSetting, Configuration);
            }
        }
        /// <summary>
        /// The base class gets the injected connection strings, while this page's own field takes
        /// the value getconnectionstring builds from configuration.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                httpContextAccessor = _httpContextAccessor;
                // Must run before SetScreenTitle, which reads strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.TestParameterMapping, strConnectionString);
                // Assigned last, so if an earlier step throws, Configuration stays null; the catch
                // only logs, so the page is still constructed.
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Reads the Update and Delete rights for the test-parameter-mapping task into the two
        /// public flags.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.TestParameterMapping, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.TestParameterMapping, PermissionType.Delete);

        }
        public async Task OnGet(string standardValue, string id)
        {
            GetPermission();
            // Loaded before the details because getSelectTestParameterMaster searches this list
            // for the option to preselect.
            StandardValue = await _OCRReaderDB.TestParameterMasterList();

            string decodedId = LordeFen.Core.Common.Common.Decode(id);
            MainId = decodedId;

            // Only a positive decoded id loads details; otherwise the page shows just the dropdown
            // with no mapping filled in.
            if (LordeFen.Core.Common.Common.CheckNullInt(decodedId) > 0)
            {
                Id = LordeFen.Core.Common.Common.CheckNullInt(decodedId);
                await getSelectTestParameterMaster(Id);
                
            }
        }

        
        /// <summary>
        /// Loads the detail rows for one test parameter but uses only the first row; properties are
        /// assigned in order, so a failure partway leaves the earlier ones set.
        /// </summary>
        public async Task getSelectTestParameterMaster(int testParameterId)
        {
            List<ViewOCRTestParameter> viewOCRTestParameter = new List<ViewOCRTestParameter>();
            TestParameter testParameter = new TestParameter();
            try
            {
                viewOCRTestParameter = await _OCRReaderDB.ListOCRTestParameterDetail(testParameterId);
                if (viewOCRTestParameter != null && viewOCRTestParameter.Count > 0)
                {
                    // Matches on the option's Value text, so id 12 selects the option whose Value
                    // is "12"; with no match StandardValueId keeps its previous value.
                    var selectedItem = StandardValue.FirstOrDefault(x => x.Value == testParameterId.ToString());
                    if (selectedItem != null)
                    {
                        StandardValueId = Convert.ToString(selectedItem.Value ?? "");
                    }

                    testParameter = ConvertToTestParameter(viewOCRTestParameter[0]);
                    if (testParameter != null)
                    {
                        paramsStdId = testParameter.std_id;
                        paramsStd = testParameter.std_value;

                        SimilarValue = testParameter.similar_values;
                        paramslist = testParameter.list_params;

                        // Index 0 is read as the positive list param and index 1 as the negative
                        // one; with fewer than two list params this indexing throws, and the catch
                        // below logs it, leaving the remaining properties unset.
                        PositiveParamList = testParameter.list_params[0].params_similar;
                        PositiveParamTitle = testParameter.list_params[0].params_std;
                        PositiveParamListId = testParameter.list_params[0].params_id;

                        // Only the negative similar text is defaulted to an empty string when
                        // null; the positive one is copied as is.
                        NegativeParamList = testParameter.list_params[1].params_similar ?? "";
                        NegativeParamTitle = testParameter.list_params[1].params_std;
                        NegativeParamListId = testParameter.list_params[1].params_id;

                        testIdNegative = NegativeParamListId.ToString();
                        testIdPositive = PositiveParamListId.ToString();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the page still renders with whatever was
                // assigned before the failure.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A non-positive id deletes nothing and only sets an error message.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteSimilarValues(int standardNameId)
        {
            int similarNameDeletedCount = 0;
            int listParamDeletedCount = 0;
            int totalAvailableSimilarName = 0;
            int listParamAvailableSimilarName = 0;

            if (standardNameId > 0)
            {
                similarNameDeletedCount = await _OCRReaderDB.DeleteOCRSimilarName(standardNameId, 1);
                listParamDeletedCount = await _OCRReaderDB.DeleteOCRListParam(standardNameId);

                // The detail is read back after both deletes, so these totals describe what
                // remains for the standard.
                List<ViewOCRTestParameter> viewOCRTestParameter = new List<ViewOCRTestParameter>();
                viewOCRTestParameter = await _OCRReaderDB.ListOCRTestParameterDetail(standardNameId);
                if (viewOCRTestParameter != null && viewOCRTestParameter.Count > 0)
                {
                    totalAvailableSimilarName = viewOCRTestParameter[0].SimilarValue.Count;
                    listParamAvailableSimilarName = viewOCRTestParameter[0].ListParam.Count;
                }

                // Success requires both deleted counts to equal the counts read back; when the
                // read returns no rows, both totals stay 0.
                if (similarNameDeletedCount == totalAvailableSimilarName && listParamDeletedCount == listParamAvailableSimilarName)
                {
                    TempData["Message"] = "Record Deleted!.";
                }
                else
                {
                    TempData["ErrorMessage"] = "Couldn't Delete Record";
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Something went wrong!.";
            }

            // Every path redirects to Index; the outcome travels in TempData, which survives the
            // redirect.
            return RedirectToPage("./Index", "");
        }
        /// <summary>
        /// Returns 1 when every posted similar name and list param upserts at least one row, -1 for
        /// a non-positive paramId, -2 for invalid model state, and -3 for an exception or any
        /// upsert that affected no rows.
        /// </summary>
        public async Task<ActionResult> OnPostUpdateTestParameter([FromBody] UpdateTestParameterForOCR updateTestParameterForOCR)
        {
            int similarNameTotal = 0;
            int listparamTotal = 0;

            int upsertedSimilarNameTotal = 0;
            int upsertedlistparamTotal = 0;

            List<int> AvailableSimilarNames = new List<int>();
            List<int> newSimilarNameIds = new List<int>();

            List<int> SimilarNamesToDelete = new List<int>();

            try
            {
                if (ModelState.IsValid)
                {
                    // A null similar-name list becomes an empty set here, which makes every stored
                    // non-zero similar name a deletion candidate below.
                    newSimilarNameIds = updateTestParameterForOCR.updateSimilarNameForOCRs?.Select(x => x.SimilarParamId).Distinct().ToList() ?? new List<int>();

                    TestParameter testParameter = new TestParameter();
                    List<ViewOCRTestParameter> viewOCRTestParameter = new List<ViewOCRTestParameter>();
                    viewOCRTestParameter = await _OCRReaderDB.ListOCRTestParameterDetail(updateTestParameterForOCR.paramId);
                    if (viewOCRTestParameter != null && viewOCRTestParameter.Count > 0)
                    {
                        testParameter = ConvertToTestParameter(viewOCRTestParameter[0]);

                        AvailableSimilarNames = testParameter.similar_values?.Select(x => x.similar_id).Distinct().ToList() ?? new List<int>();
                        // Stored ids the client did not send are deleted, with 0 excluded; for
                        // stored {4, 7, 9} and posted {4, 0}, ids 7 and 9 are removed.
                        SimilarNamesToDelete = AvailableSimilarNames.Where(id => id != 0 && !newSimilarNameIds.Contains(id)).ToList();
                        int DeleteCount = 0;
                        if (SimilarNamesToDelete.Count > 0) 
                        { 
                            // Deletions run before any upsert and are not undone if a later upsert
                            // fails or throws.
                            foreach (int id in SimilarNamesToDelete) 
                            { 
                                int SimilarNameDeleteRowCount = await _OCRReaderDB.DeleteOCRSimilarName(id, 2);
                                DeleteCount = DeleteCount + SimilarNameDeleteRowCount;
                            } 
                        }
                    }

                    if (updateTestParameterForOCR != null && updateTestParameterForOCR.paramId > 0)
                    {
                        // This count has no null check, so a missing list throws here and the
                        // catch answers -3.
                        if (updateTestParameterForOCR.updateSimilarNameForOCRs.Count > 0)
                        {
                            int rowAffected = 0;
                            similarNameTotal = updateTestParameterForOCR.updateSimilarNameForOCRs.Count;
                            List<UpdateSimilarNameForOCR> ListUpdateSimilarNameForOCR = new List<UpdateSimilarNameForOCR>();
                            ListUpdateSimilarNameForOCR = updateTestParameterForOCR.updateSimilarNameForOCRs;
                            if (ListUpdateSimilarNameForOCR.Count > 0)
                            {
                                foreach (UpdateSimilarNameForOCR updateSimilarName in ListUpdateSimilarNameForOCR)
                                {
                                    // Each entry is upserted separately and counts as done only
                                    // when the call reports a positive row count.
                                    rowAffected = await _OCRReaderDB.UpsertOCRSimilarName(updateTestParameterForOCR.paramId, updateSimilarName.SimilarParamId, updateSimilarName.SimilarName);
                                    if (rowAffected > 0)
                                    {
                                        upsertedSimilarNameTotal += 1;
                                    }
                                }
                            }
                        }
                        // As with the similar names, a null list throws here and ends in -3.
                        if (updateTestParameterForOCR.updateParamListForOCRs.Count > 0)
                        {
                            int rowAffected = 0;
                            listparamTotal = updateTestParameterForOCR.updateParamListForOCRs.Count;
                            List<UpdateParamListForOCR> listListParam = new List<UpdateParamListForOCR>();
                            listListParam = updateTestParameterForOCR.updateParamListForOCRs;
                            if (listListParam.Count > 0)
                            {
                                foreach (UpdateParamListForOCR updateListParam in listListParam)
                                {
                                    // Posted names are joined with a comma and a space into the
                                    // single stored string; a null collection is stored as an
                                    // empty string.
                                    string params_similar = updateListParam.ListParamName == null ? string.Empty : string.Join(", ", updateListParam.ListParamName);
                                    rowAffected = await _OCRReaderDB.UpsertOCRListParam(updateTestParameterForOCR.paramId, updateListParam.ListParamId, updateListParam.ListStandardParam, params_similar);
                                    if (rowAffected > 0)
                                    {
                                        upsertedlistparamTotal += 1;
                                    }

                                }
                            }

                        }
                        // Empty posted lists give 0 == 0 on both sides, so they count as success;
                        // any shortfall falls through to the -3 at the end.
                        if (similarNameTotal == upsertedSimilarNameTotal && listparamTotal == upsertedlistparamTotal)
                        {
                            return new JsonResult(new ApiResult<int>(1));
                        }
                    }
                    else
                    {
                        return new JsonResult(new ApiResult<int>(-1));
                    }
                }
                else
                {
                    return new JsonResult(new ApiResult<int>(-2));
                }

            }
            catch (Exception)
            {
                return new JsonResult(new ApiResult<int>(-3));
            }

            return new JsonResult(new ApiResult<int>(-3));
        }
        /// <summary>
        /// Flattens the view into the page's TestParameter shape and always returns non-null lists,
        /// even when the view's lists are null.
        /// </summary>
        public TestParameter ConvertToTestParameter(ViewOCRTestParameter v)
        {
            #region Skip duplicate similar names and list params
            var param = new TestParameter
            {
                std_id = v.TestParamId,
                std_value = v.TestParamName,
                similar_values = new List<SimilarValue>(),
                list_params = new List<ListParam>()
            };

            if (v.SimilarValue != null)
            {
                foreach (var sv in v.SimilarValue)
                {
                    // Only exact repeats, with both the same id and the same text, are dropped;
                    // the same id with different text is kept as a separate entry.
                    bool exists = param.similar_values.Any(ev => ev.similar_id == sv.SimilarTestId && ev.similar_value == sv.SimilarTestName);
                    if (!exists)
                    {
                        param.similar_values.Add(new SimilarValue
                        {
                            similar_id = sv.SimilarTestId,
                            similar_value = sv.SimilarTestName
                        });
                    }
                }
            }

            if (v.ListParam != null)
            {
                foreach (var lp in v.ListParam)
                {
                    // A list param counts as a duplicate only when id, standard text and similar
                    // text all match an entry already added, so the first occurrence keeps its
                    // place in the order.
                    bool exists = param.list_params.Any(el => el.params_id == lp.ListParamId && el.params_std == lp.StandardParam && el.params_similar == lp.SimilarParam);
                    if (!exists)
                    {
                        param.list_params.Add(new ListParam
                        {
                            params_id = lp.ListParamId,
                            params_std = lp.StandardParam,
                            params_similar = lp.SimilarParam
                        });
                    }
                }
            }

            return param;
            #endregion
        }



        public class TestParameters
        {
            public int id { get; set; }
            public string new_similar_value { get; set; }
            public string new_std_value { get; set; }

        }
    }
}
