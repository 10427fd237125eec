/*
 * Data access for feedback templates, their questions, usage counts and dashboard counts, all
 * through the stored procedures named by the constants below. Writes and deletes go through
 * Scalar, which parses the procedure's reply as an int; reads go through List<T>, which maps rows
 * to a typed list. Both helpers log an exception from the call and return 0 or an empty list.
 * Single-item reads take the first row of a list read, so they give null when nothing matches or
 * the call fails. Three builders assemble the parameter sets shared by several operations.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FeedbackBE;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Feedback
{
    public class FeedbackTemplateDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Procedure names, one per operation; the dashboard counts use the last two.
        /// </summary>
        private const string _pFeedbackTemplateAddOrUpdate = "[sSupport].[pFeedbackTemplateAddOrUpdate]";
        private const string _pFeedbackTemplateList = "[sSupport].[pFeedbackTemplateListGet]";
        private const string _pFeedbackTemplateQuestionAddOrUpdate = "[sSupport].[pFeedbackTemplateQuestionAddOrUpdate]";
        private const string _pFeedbackTemplateQuestionList = "[sSupport].[pFeedbackTemplateQuestionListGet]";
        private const string _pFeedbackTemplateDelete = "[sSupport].[pFeedbackTemplateDelete]";
        private const string _pFeedbackTemplateQuestionDelete = "[sSupport].[pFeedbackTemplateQuestionDelete]";
        private const string _pFeedbackTemplateAllDetail = "[sSupport].[pFeedbackTemplateAllDetailGet]";
        private const string _pFeedbackTemplateUsedCount = "[sSupport].[pFeedbackTemplateUsedCountGet]";
        private const string _pEmployeeFeedbackDashboardCount = "[sSupport].[pEmployeeFeedbackDashboardCountGet]";
        private const string _pAdminFeedbackDashboardCount = "[sSupport].[pAdminFeedbackDashboardCountGet]";

        public FeedbackTemplateDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn, so the parameters and the execution of one call come
        /// from different instances.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// The description and the two durations are sent as DBNull.Value when null, and the other
        /// fields go as strings. The reply, parsed by Scalar, is returned as is, or 0 on failure.
        /// </summary>
        public async Task<int> AddOrUpdateFeedbackTemplate(FeedbackTemplate template)
        {
            return await Scalar(_pFeedbackTemplateAddOrUpdate,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, template.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, template.OrgId.ToString()),
                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, template.Name),
                clConnObj.GetSqlParam("@rFeedbackCategoryId", SqlDbType.Int, template.FeedbackCategoryId.ToString()),
                clConnObj.GetSqlParam("@rFeedbackTypeId", SqlDbType.Int, template.FeedbackTypeId.ToString()),
                clConnObj.GetSqlParam("@rFeedbackDescription", SqlDbType.NVarChar, (object)template.FeedbackDescription ?? DBNull.Value),
                clConnObj.GetSqlParam("@rIsAnonymus", SqlDbType.Bit, template.IsAnonymus.ToString()),
                clConnObj.GetSqlParam("@rExpireDuration", SqlDbType.DateTime, (object)template.ExpireDuration ?? DBNull.Value),
                clConnObj.GetSqlParam("@rTrigerDuration", SqlDbType.DateTime, (object)template.TrigerDuration ?? DBNull.Value),
                clConnObj.GetSqlParam("@rPriority", SqlDbType.SmallInt, template.Priority.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, template.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rCanAssign", SqlDbType.Bit, template.CanAssign.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, template.UserId.ToString()));
        }

        public async Task<List<FeedbackTemplate>> ListFeedbackTemplate(FeedbackTemplateSearch search)
        {
            // A null Name is sent as DBNull.Value; the other filters go as strings.
            return await List<FeedbackTemplate>(_pFeedbackTemplateList,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, search.Id.ToString()),
                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, (object)search.Name ?? DBNull.Value),
                clConnObj.GetSqlParam("@rFeedbackCategoryId", SqlDbType.Int, search.FeedbackCategoryId.ToString()),
                clConnObj.GetSqlParam("@rFeedbackTypeId", SqlDbType.Int, search.FeedbackTypeId.ToString()),
                clConnObj.GetSqlParam("@rPriorityId", SqlDbType.SmallInt, search.PriorityId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, search.UserId.ToString()));
        }

        public async Task<FeedbackTemplate> GetFeedbackTemplate(FeedbackTemplateSearch search)
        {
            // The first matching template, or null when none matches or the list call fails.
            return (await ListFeedbackTemplate(search)).FirstOrDefault();
        }

        public async Task<int> AddOrUpdateFeedbackTemplateQuestions(List<FeedbackTemplateQuestion> questions)
        {
            // All questions go in one call as a JSON array; a null list is sent as "[]".
            return await Scalar(_pFeedbackTemplateQuestionAddOrUpdate,
                clConnObj.GetSqlParam("@rQuestionJson", SqlDbType.NVarChar, JsonConvert.SerializeObject(questions ?? new List<FeedbackTemplateQuestion>())));
        }

        public async Task<List<FeedbackTemplateQuestion>> ListFeedbackTemplateQuestions(FeedbackCommonSearch search)
        {
            // The question list, template delete and question delete all send the same id,
            // question id, obsolete flag and organisation.
            return await List<FeedbackTemplateQuestion>(_pFeedbackTemplateQuestionList, CommonSearchParameters(search));
        }

        public async Task<int> DeleteFeedbackTemplate(FeedbackCommonSearch search)
        {
            // Returns the procedure's reply parsed as an int, or 0 when it is not numeric or the
            // call fails.
            return await Scalar(_pFeedbackTemplateDelete, CommonSearchParameters(search));
        }

        public async Task<int> DeleteFeedbackTemplateQuestion(FeedbackCommonSearch search)
        {
            return await Scalar(_pFeedbackTemplateQuestionDelete, CommonSearchParameters(search));
        }

        public async Task<FeedbackAllDetail> GetAllDetailForFeedbackTemplate(FeedbackAllDetailSearch search)
        {
            // The first row of the all-detail read, or null when there is none.
            return (await List<FeedbackAllDetail>(_pFeedbackTemplateAllDetail, AllDetailSearchParameters(search))).FirstOrDefault();
        }

        /// <summary>
        /// How many feedbacks were given on the template; above zero means it is in use.
        /// </summary>
        public async Task<int> IsFeedbackTemplateAlreadyUsed(FeedbackAllDetailSearch search)
        {
            // The count comes through Scalar, so a failed or non-numeric call also gives 0 and
            // reads the same as an unused template.
            return await Scalar(_pFeedbackTemplateUsedCount, AllDetailSearchParameters(search));
        }

        public async Task<List<EmployeeFeedbackDashboardCount>> GetEmployeeFeedbackDashboardCount(FeedbackDashboardCountSearch search)
        {
            // The employee and admin dashboard counts share the participant and organisation
            // parameters and differ only in procedure and row type.
            return await List<EmployeeFeedbackDashboardCount>(_pEmployeeFeedbackDashboardCount, DashboardSearchParameters(search));
        }

        public async Task<List<AdminFeedbackDashboardCount>> GetFeedbackCountAdminDashboard(FeedbackDashboardCountSearch search)
        {
            return await List<AdminFeedbackDashboardCount>(_pAdminFeedbackDashboardCount, DashboardSearchParameters(search));
        }

        /// <summary>
        /// Builds new SqlParameter objects on every call, so no parameter instance is shared
        /// between two commands. Each call also reads clConnObj, which makes one clConn per
        /// parameter.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] CommonSearchParameters(FeedbackCommonSearch search) => new[]
        {
            clConnObj.GetSqlParam("@rId", SqlDbType.Int, search.Id.ToString()),
            clConnObj.GetSqlParam("@rQuestionId", SqlDbType.Int, search.QuestionId.ToString()),
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.SmallInt, search.IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString())
        };

        /// <summary>
        /// Template id, user and organisation, shared by the all-detail read and the usage count.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] AllDetailSearchParameters(FeedbackAllDetailSearch search) => new[]
        {
            clConnObj.GetSqlParam("@rFeedbackTemplateId", SqlDbType.Int, search.FeedbackTemplateId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, search.UserId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString())
        };

        /// <summary>
        /// Participant source and organisation, with OrgId sent as SmallInt.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] DashboardSearchParameters(FeedbackDashboardCountSearch search) => new[]
        {
            clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, search.ParticipantSourceId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString())
        };

        /// <summary>
        /// Runs the procedure and copies its rows into a list; on an exception, the error is logged
        /// and the empty starting list is returned.
        /// </summary>
        private async Task<List<T>> List<T>(string procedure, params Microsoft.Data.SqlClient.SqlParameter[] parameters)
        {
            List<T> list = new List<T>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<T>(procedure, CommandType.StoredProcedure, parameters);
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Runs the procedure and parses its scalar reply. int.TryParse sets 0 when parsing fails,
        /// so "5" gives 5 while null or "x" gives 0; an exception also leaves 0.
        /// </summary>
        private async Task<int> Scalar(string procedure, params Microsoft.Data.SqlClient.SqlParameter[] parameters)
        {
            int result = 0;
            try
            {
                var value = await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters);
                int.TryParse(value, out result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
