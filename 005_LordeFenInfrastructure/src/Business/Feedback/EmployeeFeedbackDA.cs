/*
 * Data access for employee feedback: adding a feedback, listing templates and questions for an
 * employee, and saving answers as JSON. Writes go through one Scalar helper that parses the
 * procedure's reply as an int, while reads map rows straight into typed lists. Values are
 * converted to strings for clConn.GetSqlParam. Failures of the database calls are logged with
 * Serilog and turned into 0 or an empty list instead of an exception.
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
    public class EmployeeFeedbackDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Procedure names used by the calls below, one per operation.
        /// </summary>
        private const string _pEmployeeFeedbackAdd = "[sSupport].[pEmployeeFeedbackAdd]";
        private const string _pEmployeeFeedbackTemplateList = "[sSupport].[pEmployeeFeedbackTemplateListGet]";
        private const string _pEmployeeFeedbackQuestionList = "[sSupport].[pEmployeeFeedbackQuestionListGet]";
        private const string _pEmployeeFeedbackAnswerAddOrUpdate = "[sSupport].[pEmployeeFeedbackAnswerAddOrUpdate]";

        public EmployeeFeedbackDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on each access, so every GetSqlParam call and every execution gets
        /// its own instance.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// The feedback fields go as strings, and the procedure's scalar reply comes back parsed,
        /// with 0 for a non-numeric reply or a failed call. The feedback is read before Scalar's
        /// try block, so a null feedback throws to the caller.
        /// </summary>
        public async Task<int> AddEmployeeFeedback(EmployeeFeedback feedback)
        {
            return await Scalar(_pEmployeeFeedbackAdd,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, feedback.Id.ToString()),
                clConnObj.GetSqlParam("@rFeedbackTemplateId", SqlDbType.Int, feedback.FeedbackTemplateId.ToString()),
                clConnObj.GetSqlParam("@rFeedbackCategoryId", SqlDbType.Int, feedback.FeedbackCategoryId.ToString()),
                clConnObj.GetSqlParam("@rFeedbackTargetId", SqlDbType.Int, feedback.FeedbackTargetId.ToString()),
                clConnObj.GetSqlParam("@rSubmittedByUserId", SqlDbType.BigInt, feedback.SubmittedByUserId.ToString()),
                clConnObj.GetSqlParam("@rRating", SqlDbType.Decimal, feedback.Rating.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, feedback.StatusId.ToString()),
                clConnObj.GetSqlParam("@rPriority", SqlDbType.SmallInt, feedback.Priority.ToString()),
                clConnObj.GetSqlParam("@rIsAnonymous", SqlDbType.Bit, feedback.IsAnonymous.ToString()),
                clConnObj.GetSqlParam("@rAssignedTo", SqlDbType.BigInt, feedback.AssignedTo.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, feedback.CreatedUserId.ToString()));
        }

        public async Task<List<EmployeeFeedbackResponse>> ListFeedbackTemplate(EmployeeFeedbackSearch search)
        {
            // The list starts empty so that a failed call still returns a list rather than null.
            List<EmployeeFeedbackResponse> list = new List<EmployeeFeedbackResponse>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeFeedbackResponse>(_pEmployeeFeedbackTemplateList, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rFeedbackCategoryId", SqlDbType.Int, search.FeedbackCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rFeedbackTypeId", SqlDbType.Int, search.FeedbackTypeId.ToString()),
                    clConnObj.GetSqlParam("@rPriorityId", SqlDbType.SmallInt, search.PriorityId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, search.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, search.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString()));
                // Rows are copied into the list only when the call succeeds, so an empty result
                // means either no rows or a logged failure.
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<List<EmployeeFeedbackQuestionList>> ListEmployeeFeedbackQuestion(EmployeeFeedbackQuestionSearch search)
        {
            List<EmployeeFeedbackQuestionList> list = new List<EmployeeFeedbackQuestionList>();
            try
            {
                // search.FeebackId is sent as @rFeedbackId, along with the template and the
                // employee.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeFeedbackQuestionList>(_pEmployeeFeedbackQuestionList, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFeedbackId", SqlDbType.Int, search.FeebackId.ToString()),
                    clConnObj.GetSqlParam("@rFeedbackTemplateId", SqlDbType.Int, search.FeedbackTemplateId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId.ToString()));
                // As with the template list, a failure leaves this list empty.
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        /// <summary>
        /// All answers go in one call as a JSON array; a null list is sent as "[]".
        /// </summary>
        public async Task<int> AddOrUpdateFeedbackAnswer(List<EmployeeFeedbackAnswer> answers)
        {
            return await Scalar(_pEmployeeFeedbackAnswerAddOrUpdate,
                clConnObj.GetSqlParam("@rAnswerJson", SqlDbType.NVarChar, JsonConvert.SerializeObject(answers ?? new List<EmployeeFeedbackAnswer>())));
        }

        /// <summary>
        /// Shared by the writes: runs the procedure, parses its scalar reply and logs any
        /// exception.
        /// </summary>
        private async Task<int> Scalar(string procedure, params Microsoft.Data.SqlClient.SqlParameter[] parameters)
        {
            int result = 0;
            try
            {
                var value = await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters);
                // TryParse sets result to 0 when it fails, so "12" gives 12 while null or "abc"
                // gives 0; its bool return value is not needed.
                int.TryParse(value, out result);
            }
            catch (Exception ex)
            {
                // An exception leaves result at 0, the same reply as a non-numeric one.
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
