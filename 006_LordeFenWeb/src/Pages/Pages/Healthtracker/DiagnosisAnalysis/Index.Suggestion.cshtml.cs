/*
 * Handles two page requests for diagnosis analysis AI suggestions. The POST handler logs an audit
 * entry and loads an LLM configuration. It then runs the diagnosis analysis search with the posted
 * JSON, turns the first row's HTML result into a table and then into JSON, and stores that JSON
 * with the search filter as a suggestion record. The saved record id goes to
 * GetDepartmentwiseAiOpinion, and the handler returns an integer status. The GET handler rebuilds
 * the same five-field filter from query values and renders a view component with the stored
 * responses fetched for it.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.AIBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Components.ViewComponents;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {

        #region New Diaganosis Analysis
        /// <summary>
        /// Returns a FrmResult&lt;int&gt; code: -103 when the LLM configuration is missing or
        /// incomplete, and -102 when any step from the search to the upsert yields nothing usable.
        /// It returns -101 when an exception is caught before result is changed, and otherwise the
        /// value from GetDepartmentwiseAiOpinion.
        /// </summary>
        public async Task<ActionResult> OnPostGenerateNewSuggestionDiagnosisAnalysis([FromBody] object _str)
        {
            DataSet fsda = new DataSet();
            int result = -101;

            // The audit call sits outside the try, so a failure here is not caught and logged by
            // the catch block below.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
        SecuritySession.UserProfile.OrgId,
        SecuritySession.UserProfile.UserId,
        SecuritySession.UserProfile.SessionId,
        20463,
        "New diagnosis analysis AI insight",
       0, "", 3, 2023, false,
  false, null);
            try
            {
                var currentLLMConfig = new LLMConfig();
                var llmConfigReturn = await _LLMConfigurationDB.LLMConfigurationGetByReferenceId(2);
                currentLLMConfig = llmConfigReturn;

                // Provider, model name and API key must all be non-blank; a null or partial
                // configuration returns -103 without running the search.
                if (currentLLMConfig != null && !string.IsNullOrWhiteSpace(currentLLMConfig.ModelProvider) && !string.IsNullOrWhiteSpace(currentLLMConfig.ModelName) && !string.IsNullOrWhiteSpace(currentLLMConfig.APIKey))
                {                 

                    // Parsed before the search so its fields can fill the filter later; posted
                    // text that is not a JSON object throws here and ends in the catch with -101.
                    dynamic item = JObject.Parse(_str.ToString());
                    var result2 = await DiagnosisAnalysisSearch(_str);
                    fsda = result2;
                    if (fsda != null && fsda.Tables.Count > 0 && fsda.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the first table is read; any further rows are
                        // ignored.
                        DataRow fsdr = fsda.Tables[0].Rows[0];

                        if (fsda.Tables[0].Columns.Contains("result") && fsdr["result"] != DBNull.Value)
                        {
                            var rawDataFromDB = Convert.ToString(fsdr["result"]);
                            // The stored value is HTML text and is turned into rows so it can be
                            // sent as JSON; a null or empty table stops with -102.
                            var dataTable = ConvertHtmlStringToDataTable(rawDataFromDB);
                            if (dataTable != null && dataTable.Rows.Count > 0)
                            {

                                var preparedJson = ConvertDataTableToJson(dataTable);

                                if (!string.IsNullOrWhiteSpace(preparedJson))
                                {
                                    var filterWhereCondition = new DiagnosisAnalysisSearch();

                                    // Posted property names differ from the filter's: MaINTypeId
                                    // feeds ExaminationTypeId, SetupGroupId feeds RoundGroupId,
                                    // StoreLocationId feeds SubLocId and SetupId feeds RoundId.
                                    filterWhereCondition.ExaminationTypeId = item.MaINTypeId;
                                    filterWhereCondition.RoundGroupId = item.SetupGroupId;
                                    filterWhereCondition.SubLocId = item.StoreLocationId;
                                    filterWhereCondition.RoundId = item.SetupId;
                                    filterWhereCondition.TypeId = item.TypeId;
                                    var searchFilterToCompare = filterWhereCondition;


                                    // The filter is kept as indented JSON next to the request,
                                    // built from the same five fields the GET handler passes to
                                    // DiagnosisAnalysisFilterCompare.
                                    var searchFilterCondition = JsonConvert.SerializeObject(searchFilterToCompare, Newtonsoft.Json.Formatting.Indented);


                                    var examinationAiResult = new ExaminationAISuggestion();
                                    examinationAiResult.Id = 0;
                                    // The current user's source id fills both SourceId and
                                    // SearchBySourceId.
                                    examinationAiResult.SourceId = SecuritySession.UserProfile.UserSourceId;
                                    examinationAiResult.SourceTypeId = (short)SecuritySession.UserProfile.UserSourceTypeId;
                                    examinationAiResult.SearchBySourceId = SecuritySession.UserProfile.UserSourceId;
                                    examinationAiResult.SearchType = 3;
                                    examinationAiResult.SearchFilter = searchFilterCondition;
                                    examinationAiResult.Request = preparedJson;
                                    var dbResult = await _ExaminationAiDB.UpsertAISuggestion(examinationAiResult);
                                    // A zero or negative upsert result skips the opinion step and
                                    // falls through to -102; a positive one is passed on as the
                                    // record id.
                                    if (dbResult > 0)
                                    {
                                        result = await GetDepartmentwiseAiOpinion(preparedJson, dbResult);

                                        return new JsonResult(new FrmResult<int>(result));
                                    }
                                }

                                return new JsonResult(new FrmResult<int>(-102));
                            }

                            return new JsonResult(new FrmResult<int>(-102));
                        }

                        return new JsonResult(new FrmResult<int>(-102));
                    }

                    return new JsonResult(new FrmResult<int>(-102));
                }
                else
                {
                    return new JsonResult(new FrmResult<int>(-103));

                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; the response still carries result, which is -101
                // unless it was already changed.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new FrmResult<int>(result));
        }


        #endregion New Diaganosis Analysis
        /// <summary>
        /// Query values go both into the view model, for the component to read back, and into the
        /// filter used to fetch the stored AI responses.
        /// </summary>
        public async Task<IActionResult> OnGetOpenDiagnosisAnalysislPartialView(int examinationTypeId, int roundGroupId, int subLocationId, int roundId, int typeId)

        {

            var filterWhereCondition = new DiagnosisAnalysisSearch();

            filterWhereCondition.ExaminationTypeId = examinationTypeId;
            filterWhereCondition.RoundGroupId = roundGroupId;
            filterWhereCondition.SubLocId = subLocationId;
            filterWhereCondition.RoundId = roundId;
            filterWhereCondition.TypeId = typeId;
            var model = new DiagnosisAnalysisSuggestionPartialViewModel()
            {
                ExaminationTypeId = examinationTypeId,
                RoundGroupId = roundGroupId,
                SubLocId = subLocationId,
                RoundId = roundId,
                TypeId = typeId,
                fetchDiagnosisAnalysisAiResponses = await _ExaminationAiDB.DiagnosisAnalysisFilterCompare(filterWhereCondition)
            };
            return ViewComponent("DiagnosisAnalysisSuggestionPartialView", model);
        }



    }
}
