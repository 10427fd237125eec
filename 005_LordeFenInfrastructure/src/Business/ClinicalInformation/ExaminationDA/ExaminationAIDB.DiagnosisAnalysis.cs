/*
 * Stores and reads the diagnosis analysis AI suggestions through stored procedures. A request and
 * its answer are upserted, the tokens the model used are logged against a request id, and saved
 * suggestions are read back singly or as the organisation's earlier matches for a filter. The
 * writes and the filtered read take the organisation and user from SecuritySession, so they need a
 * signed-in session; GetAISuggestionById takes the organisation as an argument instead. On the
 * writes, a 0 result means nothing was saved or the returned id could not be read.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AIBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// The diagnosis analysis suggestions: each request and answer is stored, with the tokens it used.
    /// </summary>
    public partial class ExaminationAIDB
    {
        /// <summary>
        /// Returns the id the procedure gives back as its scalar. A non-numeric or empty scalar, or
        /// any exception, gives 0. Enum fields are cast to int so they bind as SmallInt values.
        /// GetAiSuggestionForExaminationData calls this with Id unset to save each new answer.
        /// </summary>
        public async Task<int> UpsertAISuggestion(ExaminationAISuggestion suggestion)
        {
            try
            {
                string id = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pExaminationAISuggestionModify]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, suggestion.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, suggestion.SourceId),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, (int)suggestion.SourceTypeId),
                    clConnObj.GetSqlParam("@rSearchBySourceId", SqlDbType.BigInt, suggestion.SearchBySourceId),
                    clConnObj.GetSqlParam("@rSearchType", SqlDbType.SmallInt, (int)suggestion.SearchType),
                    clConnObj.GetSqlParam("@rSearchFilter", SqlDbType.NVarChar, suggestion.SearchFilter),
                    clConnObj.GetSqlParam("@rRequest", SqlDbType.NVarChar, suggestion.Request),
                    clConnObj.GetSqlParam("@rResponse", SqlDbType.NVarChar, suggestion.Response),
                    clConnObj.GetSqlParam("@rHtmlSource", SqlDbType.NVarChar, suggestion.HtmlSource),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId));
                return int.TryParse(id, out int result) ? result : 0;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return 0;
        }

        /// <summary>
        /// RequestId is bound next to the model and the three counts. The new row's id comes back
        /// as the scalar, and any failure or non-numeric result gives 0. Each count and enum is
        /// cast to int before binding as SmallInt.
        /// </summary>
        public async Task<int> AddTokenUtilization(TokenUtilization tokenUtilization)
        {
            try
            {
                string id = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pTokenUtilizationCreate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, (int)tokenUtilization.TypeId),
                    clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int, tokenUtilization.RequestId),
                    clConnObj.GetSqlParam("@rModelId", SqlDbType.SmallInt, (int)tokenUtilization.ModelId),
                    clConnObj.GetSqlParam("@rModelName", SqlDbType.NVarChar, tokenUtilization.ModelName),
                    clConnObj.GetSqlParam("@rRequestToken", SqlDbType.SmallInt, (int)tokenUtilization.RequestToken),
                    clConnObj.GetSqlParam("@rResponseToken", SqlDbType.SmallInt, (int)tokenUtilization.ResponseToken),
                    clConnObj.GetSqlParam("@rTotalToken", SqlDbType.SmallInt, (int)tokenUtilization.TotalToken),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId));
                return int.TryParse(id, out int result) ? result : 0;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return 0;
        }

        public async Task<FetchDiagnosisAnalysisAiResponse> GetAISuggestionById(int requestId, short orgId)
        {
            // Unlike the other methods here it has no try/catch, so a database error reaches the
            // caller. When no row matches, a new empty FetchDiagnosisAnalysisAiResponse is
            // returned rather than null, so callers must check its fields, not test for null.
            return (await clConnObj.ExecuteSQLAsync<FetchDiagnosisAnalysisAiResponse>("[sExamination].[pExaminationAISuggestionGetById]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, requestId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (int)orgId)))?.FirstOrDefault() ?? new FetchDiagnosisAnalysisAiResponse();
        }

        /// <summary>
        /// The earlier suggestions of the organisation made for the same examination type, round
        /// group, sub-location, round and type.
        /// </summary>
        public async Task<List<FetchDiagnosisAnalysisAiResponse>> DiagnosisAnalysisFilterCompare(DiagnosisAnalysisSearch filter)
        {
            try
            {
                // The filter ids are bound as given, but the organisation is taken from the
                // session, not from the filter.
                var rows = await clConnObj.ExecuteSQLAsync<FetchDiagnosisAnalysisAiResponse>("[sExamination].[pDiagnosisAnalysisAISuggestionGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, filter.ExaminationTypeId),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, filter.RoundGroupId),
                    clConnObj.GetSqlParam("@rSubLocId", SqlDbType.Int, filter.SubLocId),
                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, filter.RoundId),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, filter.TypeId));
                // A null result and an exception both end in an empty list, so an empty answer
                // does not show whether the query failed.
                return rows?.ToList() ?? new List<FetchDiagnosisAnalysisAiResponse>();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new List<FetchDiagnosisAnalysisAiResponse>();
        }
    }
}
