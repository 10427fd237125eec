/*
 * Builds an AI suggestion for an employee's examination record in a fixed sequence. It reads the
 * endpoint and the LLM configuration reference from IConfiguration, loads that configuration,
 * fetches the examination data as a DataSet and serializes it to JSON. It then posts the JSON with
 * the model details as headers and saves request and answer through UpsertAISuggestion in the
 * sibling partial file. Each expected failure returns a response carrying only ErrorMessage (plus
 * IsRateLimited for HTTP 429) instead of throwing. FetchExaminationAiSuggestionResponses reads
 * saved answers back and deserializes them again, and a separate scalar gives the employee's
 * examination count.
 */
using System.Data;
using System.Net.Http;
using System.Text;
using LordeFen.Core;
using LordeFen.Core.Business.AIBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// AI suggestions on an employee's examination data. As the diagnosis analysis does, the data goes as
    /// JSON to the integration endpoint named in the settings ("IntegrationAI:ExaminationAiSuggestion"),
    /// with the organisation's stored model provider, model, key and base URL as headers (the LLM
    /// configuration of reference "IntegrationAI:ExaminationAiSuggestionReferenceId"); the endpoint
    /// holds the prompt. Each answer is saved with its request so that it can be fetched again.
    /// </summary>
    public partial class ExaminationAIDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public ExaminationAIDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
        }

        /// <summary>
        /// A new clConn is built on each access, so every call below gets its own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        public async Task<ExaminationAiSuggestionResponse> GetAiSuggestionForExaminationData(ExaminationAiSuggestionRequest request)
        {
            string endpoint = configuration?["IntegrationAI:ExaminationAiSuggestion"];
            // A missing or non-numeric reference id parses to 0, which skips the configuration
            // lookup and leaves llmConfig null. An empty setting therefore ends in the
            // not-configured message below, as does a blank endpoint.
            int.TryParse(configuration?["IntegrationAI:ExaminationAiSuggestionReferenceId"], out int referenceId);
            LLMConfig llmConfig = referenceId > 0 ? await new LLMConfigurationDB(strConnectionString).LLMConfigurationGetByReferenceId(referenceId) : null;
            if (string.IsNullOrWhiteSpace(endpoint) || llmConfig == null)
                return new ExaminationAiSuggestionResponse { ErrorMessage = "The AI suggestion service is not configured." };

            DataSet examinationData = await clConnObj.getDataSetAsync("[sExamination].[pExaminationDataForAIGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, (object)request.EmployeeId),
                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, (object)request.SourceTypeId),
                clConnObj.GetSqlParam("@rSearchBySourceId", SqlDbType.BigInt, (object)request.SearchBySourceId),
                clConnObj.GetSqlParam("@rSearchType", SqlDbType.SmallInt, (object)request.SearchType),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (object)request.OrgId));
            // A false result from Common.CheckDsIsNull is taken as no data, so nothing is posted
            // for an employee without examination rows.
            if (!Common.CheckDsIsNull(examinationData))
                return new ExaminationAiSuggestionResponse { ErrorMessage = "No examination data found for the employee." };
            // The whole DataSet, all of its tables, is serialized with Json.NET. This same string
            // is both the request body and the Request saved afterwards.
            string requestJson = JsonConvert.SerializeObject(examinationData);

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("model-provider", llmConfig.ModelProvider);
            client.DefaultRequestHeaders.Add("model-name", llmConfig.ModelName);
            client.DefaultRequestHeaders.Add("api-key", llmConfig.APIKey);
            client.DefaultRequestHeaders.Add("base-url", llmConfig.BaseURL);
            HttpResponseMessage httpResponse = await client.PostAsync(endpoint, new StringContent(requestJson, Encoding.UTF8, "application/json"));
            // 429 is tested before IsSuccessStatusCode because it is also a non-success code.
            // Checking it first is the only path that sets IsRateLimited.
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                return new ExaminationAiSuggestionResponse { IsRateLimited = true, ErrorMessage = "Too many requests, please try again after some time." };
            if (!httpResponse.IsSuccessStatusCode)
                return new ExaminationAiSuggestionResponse { ErrorMessage = $"The AI suggestion service answered {(int)httpResponse.StatusCode}." };

            // Exceptions from the post, or from deserializing a malformed body, are not caught
            // here and reach the caller.
            string responseJson = await httpResponse.Content.ReadAsStringAsync();
            ExaminationAiSuggestionResponse response = JsonConvert.DeserializeObject<ExaminationAiSuggestionResponse>(responseJson);
            if (response == null)
                return new ExaminationAiSuggestionResponse { ErrorMessage = "The AI suggestion service gave no answer." };

            // The save's result is not checked. UpsertAISuggestion logs its own failures and
            // returns 0, so the answer is still returned when saving fails. Id is left unset, and
            // the raw response text, not the parsed object, is stored.
            await UpsertAISuggestion(new ExaminationAISuggestion
            {
                SourceId = request.EmployeeId,
                SourceTypeId = request.SourceTypeId,
                SearchBySourceId = request.SearchBySourceId,
                SearchType = request.SearchType,
                Request = requestJson,
                Response = responseJson
            });
            return response;
        }

        /// <summary>
        /// The saved suggestions of an employee, newest first as the procedure gives them, each with its answer read back.
        /// </summary>
        public async Task<List<FetchExaminationAiSuggestionResponse>> FetchExaminationAiSuggestionResponses(FetchExaminationAiSuggestionRequest filter)
        {
            var list = (await clConnObj.ExecuteSQLAsync<FetchExaminationAiSuggestionResponse>("[sExamination].[pExaminationAISuggestionGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, (object)filter.EmployeeId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (object)filter.OrgId))).ToList();
            // Rows with a blank ResponseJson are left without a parsed response. A body that fails
            // to parse is logged, and its row is still returned with
            // examinationAiSuggestionResponse unset.
            foreach (var item in list.Where(i => !string.IsNullOrWhiteSpace(i.ResponseJson)))
            {
                try
                {
                    item.examinationAiSuggestionResponse = JsonConvert.DeserializeObject<ExaminationAiSuggestionResponse>(item.ResponseJson);
                }
                catch (JsonException ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
            return list;
        }

        public async Task<int> GetExaminationCountForEmployee(ExaminationRecordSearch filter)
        {
            string count = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pExaminationCountForEmployeeGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, (object)filter.EmployeeId),
                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, (object)filter.SourceTypeId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (object)filter.OrgId));
            // A null or non-numeric scalar gives 0, the same result as an employee with no
            // examinations.
            return int.TryParse(count, out int result) ? result : 0;
        }
    }
}
