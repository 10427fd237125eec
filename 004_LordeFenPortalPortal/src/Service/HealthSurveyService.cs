/*
 * Reads an employee's assigned health surveys, a survey's intro, its questions with their options
 * and three kinds of report through stored procedures, and saves a filled-in response. Each call
 * builds a fresh clConn from the injected connection-string options and passes organisation,
 * assignment and employee ids as SQL parameters. The private Rows helpers turn multi-table results
 * into entity objects by round-tripping each DataRow through JSON, and the three report methods
 * share their parameters through ReportParams. The report and save methods catch any exception,
 * log it and return StatusCode -1 with a generic message, while the list, intro and question
 * methods let exceptions reach the caller.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// The health surveys assigned to an employee: intro, questions, answers and reports.
    /// </summary>
    public class HealthSurveyService
    {
        /// <summary>
        /// Handed to every clConn this class builds through clOnnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSetting;

        /// <summary>
        /// A new clConn on every read, so one method call creates several instances: one for the
        /// query and one for each GetSqlParam call.
        /// </summary>
        public clConn clOnnObj => new clConn(_strConnectionString);

        public HealthSurveyService(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSetting)
        {
            _strConnectionString = strConnectionString;
            _appSetting = appSetting;
        }

        public async Task<List<AssignSurveyDetailOut>> GetAssignedSurveyList(AssignSurveyDetailIn assignSurveyDetailIn)
        {
            var result = await clOnnObj.ExecuteSQLAsync<AssignSurveyDetailOut>("[sSupport].[pMobAssignedSurveyListGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assignSurveyDetailIn.OrgId),
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, assignSurveyDetailIn.EmployeeId.ToString()));
            // A null result becomes an empty list, so callers can enumerate without a null check.
            return result?.ToList() ?? new List<AssignSurveyDetailOut>();
        }

        /// <summary>
        /// Null when the survey has no intro; the guidelines are the second table's first column.
        /// </summary>
        public async Task<HealthSurveyIntroOut> GetHealthSurveyIntro(HealthSurveyIntroIn healthSurveyIntroIn)
        {
            DataSet ds = await clOnnObj.getDataSetAsync("[sSupport].[pMobHealthSurveyIntroGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthSurveyIntroIn.OrgId),
                clOnnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, healthSurveyIntroIn.AssignSurveyId));
            // A false CheckDsIsNull is treated as no intro data, and the method then returns null.
            if (!Common.CheckDsIsNull(ds))
            {
                return null;
            }
            // Only the first row of the first table is used; First throws if that table is empty,
            // and with no catch here the exception reaches the caller.
            HealthSurveyIntroOut introOut = Rows<HealthSurveyIntroOut>(ds.Tables[0]).First();
            // A missing second table gives an empty guideline list rather than null; each
            // guideline is the row's first column through Convert.ToString, so a DBNull becomes an
            // empty string.
            introOut.Guidelines = ds.Tables.Count > 1 ? ds.Tables[1].AsEnumerable().Select(row => Convert.ToString(row[0])).ToList() : new List<string>();
            return introOut;
        }

        /// <summary>
        /// The questions (first table) with their options (second table, linked by QuestionId).
        /// </summary>
        public async Task<List<HealthSurveyParameterMaster>> GetSurveyParameterMasterList(AssignSurveyDetailIn assignSurveyDetailIn)
        {
            DataSet ds = await clOnnObj.getDataSetAsync("[sSupport].[pMobHealthSurveyParameterListGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assignSurveyDetailIn.OrgId),
                clOnnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, assignSurveyDetailIn.AssignSurveyId),
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, assignSurveyDetailIn.EmployeeId.ToString()));
            // No data yields an empty list here, unlike the intro method, which returns null.
            if (!Common.CheckDsIsNull(ds))
            {
                return new List<HealthSurveyParameterMaster>();
            }
            List<HealthSurveyParameterMaster> questions = Rows<HealthSurveyParameterMaster>(ds.Tables[0]);
            foreach (HealthSurveyParameterMaster question in questions)
            {
                // Each question scans the whole second table and keeps the rows whose QuestionId
                // equals its Id; for question Id 7 only option rows with QuestionId 7 attach, and
                // a question without options gets an empty list.
                question.SurveyParameterDetails = ds.Tables.Count > 1
                    ? Rows<SurveyParameterDetail>(ds.Tables[1].AsEnumerable().Where(row => Convert.ToInt32(row["QuestionId"]) == question.Id))
                    : new List<SurveyParameterDetail>();
            }
            return questions;
        }

        public async Task<SurveyReportOut> GetHealthSurveyReport(SurveyReportIn surveyReportIn)
        {
            // StatusCode 3 marks an empty result, 1 success and -1 an exception, as in the other
            // report methods.
            SurveyReportOut reportOut = new SurveyReportOut();
            try
            {
                DataSet ds = await clOnnObj.getDataSetAsync("[sSupport].[pMobHealthSurveyReportGet]", CommandType.StoredProcedure, ReportParams(surveyReportIn.OrgId, surveyReportIn.AssignSurveyId, surveyReportIn.EmployeeId));
                if (!Common.CheckDsIsNull(ds))
                {
                    reportOut.StatusCode = 3;
                    reportOut.StatusMessage = "No Record Found";
                    return reportOut;
                }
                // Totals come from the first row of the first table; an empty first table makes
                // First throw, which the catch turns into StatusCode -1.
                reportOut.SurveyReportTotal = Rows<SurveyReportTotal>(ds.Tables[0]).First();
                reportOut.SurveyReportDetail = ds.Tables.Count > 1 ? Rows<SurveyReportDetail>(ds.Tables[1]) : new List<SurveyReportDetail>();
                reportOut.StatusCode = 1;
                reportOut.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                reportOut.StatusCode = -1;
                reportOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return reportOut;
        }

        public async Task<SurveyRecommendationReportOut> GetSurveyRecommendationReport(SurveyRecommendationReportIn surveyRecommendationReportIn)
        {
            SurveyRecommendationReportOut reportOut = new SurveyRecommendationReportOut();
            try
            {
                DataSet ds = await clOnnObj.getDataSetAsync("[sSupport].[pMobHealthSurveyRecommendationGet]", CommandType.StoredProcedure, ReportParams(surveyRecommendationReportIn.OrgId, surveyRecommendationReportIn.AssignSurveyId, surveyRecommendationReportIn.EmployeeId));
                if (!Common.CheckDsIsNull(ds))
                {
                    reportOut.StatusCode = 3;
                    reportOut.StatusMessage = "No Record Found";
                    return reportOut;
                }
                // Each recommendation is the first column of a row in the first table; any further
                // tables are ignored.
                reportOut.RecommendationList = ds.Tables[0].AsEnumerable().Select(row => Convert.ToString(row[0])).ToList();
                reportOut.StatusCode = 1;
                reportOut.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                reportOut.StatusCode = -1;
                reportOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return reportOut;
        }

        public async Task<SurveyAnalysisReportOut> GetHealthSurveyAnalysisReport(SurveyAnalysisReportIn surveyAnalysisReportIn)
        {
            SurveyAnalysisReportOut reportOut = new SurveyAnalysisReportOut();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<SurveyAnalysisReport>("[sSupport].[pMobHealthSurveyAnalysisReportGet]", CommandType.StoredProcedure, ReportParams(surveyAnalysisReportIn.OrgId, surveyAnalysisReportIn.AssignSurveyId, surveyAnalysisReportIn.EmployeeId));
                reportOut.SurveyAnalysisReport = result?.ToList() ?? new List<SurveyAnalysisReport>();
                // Emptiness is decided here by the row count instead of CheckDsIsNull: zero rows
                // gives 3 and "No Record Found".
                reportOut.StatusCode = reportOut.SurveyAnalysisReport.Count > 0 ? 1 : 3;
                reportOut.StatusMessage = reportOut.SurveyAnalysisReport.Count > 0 ? "Success" : "No Record Found";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                reportOut.StatusCode = -1;
                reportOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return reportOut;
        }

        /// <summary>
        /// Saves the response and its answers (sent as JSON); the procedure returns the response id,
        /// 0 when nothing was saved.
        /// </summary>
        public async Task<HealthSurveyResponseOut> SaveSurveyResponseMaster(HealthSurveyResponseIn healthSurveyResponseIn)
        {
            HealthSurveyResponseOut responseOut = new HealthSurveyResponseOut();
            try
            {
                // Dates go as "yyyy-MM-dd HH:mm:ss" strings, or null when unset; a null detail
                // list is sent as the JSON "[]", so the procedure always receives an array.
                string result = await clOnnObj.ExecuteSQLScalarAsync("[sSupport].[pMobHealthSurveyResponseSave]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rId", SqlDbType.Int, healthSurveyResponseIn.Id),
                    clOnnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, healthSurveyResponseIn.AssignSurveyId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthSurveyResponseIn.OrgId),
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, healthSurveyResponseIn.EmployeeId.ToString()),
                    clOnnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, healthSurveyResponseIn.StatusId),
                    clOnnObj.GetSqlParam("@rFillupStartDateTime", SqlDbType.DateTime, healthSurveyResponseIn.FillupStartDateTime?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clOnnObj.GetSqlParam("@rFillupExpireDateTime", SqlDbType.DateTime, healthSurveyResponseIn.FillupExpireDateTime?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clOnnObj.GetSqlParam("@rResponseDetail", SqlDbType.NVarChar, JsonConvert.SerializeObject(healthSurveyResponseIn.HealthSurveyResponseDetail ?? new List<HealthSurveyResponseDetailIn>())));
                // A null scalar converts to 0 and counts as not saved; a non-numeric one throws
                // and lands in the catch. For a returned "42", saved is true and StatuCode becomes
                // 1.
                bool saved = Convert.ToInt64(result) > 0;
                responseOut.StatuCode = saved ? 1 : 0;
                responseOut.StatusMessage = saved ? "Survey saved successfully" : "Survey not saved";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseOut.StatuCode = -1;
                responseOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return responseOut;
        }

        /// <summary>
        /// Builds the organisation, assignment and employee parameters for the three report
        /// procedures; the employee id is sent as a string for the BigInt parameter, as in the
        /// other calls.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] ReportParams(int orgId, int assignSurveyId, long employeeId)
        {
            return new[]
            {
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                clOnnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, assignSurveyId),
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString())
            };
        }

        /// <summary>
        /// Overload that maps every row of a table.
        /// </summary>
        private static List<T> Rows<T>(DataTable table)
        {
            return Rows<T>(table.AsEnumerable());
        }

        /// <summary>
        /// Builds a column-name to value dictionary for each row, with DBNull turned into null,
        /// serialises it to JSON and deserialises that as T. Newtonsoft matches names to properties
        /// without regard to case, drops columns with no matching property and leaves unmatched
        /// properties at their defaults; a value that cannot convert to its property's type makes
        /// deserialisation throw.
        /// </summary>
        private static List<T> Rows<T>(IEnumerable<DataRow> rows)
        {
            return rows.Select(row => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(
                row.Table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName, column => row[column] == DBNull.Value ? null : row[column])))).ToList();
        }
    }
}
