/*
 * Data shapes for a health survey: the intro and questions with their answer options, a submitted
 * response with one detail row per answer, and the score, recommendation and per-question analysis
 * reports for one assigned survey and employee. Report requests select by OrgId, AssignSurveyId
 * and EmployeeId, and responses pair a status with the payload.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Declares no members, so an instance carries no data.
    /// </summary>
    public class HealthSurveyEntity
    {
    }

    public class SurveyReportIn
    {
        /// <summary>
        /// OrgId is Int16 here but int on SurveyAnalysisReportIn. Copying an int in needs an
        /// explicit cast, which wraps in an unchecked context: (short)40000 gives -25536.
        /// </summary>
        public Int16 OrgId { get; set; }
        public int AssignSurveyId { get; set; }
        public Int64 EmployeeId { get; set; }
    }
    public class SurveyReportOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// Both payloads are nullable, so a response may carry a status with no total and no detail
        /// rows.
        /// </summary>
        public SurveyReportTotal? SurveyReportTotal { get; set; }
        public List<SurveyReportDetail>? SurveyReportDetail { get; set; }
    }

    public class SurveyReportTotal
    {
        public string RiskTitle { get; set; }
        public decimal TotalEarnedPoint { get; set; }
        public decimal TotalPoint { get; set; }
        /// <summary>
        /// Starts as an empty string, so an unset colour reads as "" rather than null.
        /// </summary>
        public string RiskColorCode { get; set; } = "";
        public bool IsShowRecommendation { get; set; }
        public bool IsShowMarksDetails { get; set; }
    }

    public class SurveyReportDetail
    {
        public string HealthTitle { get; set; }
        public string RiskTitle { get; set; }
        public decimal EarnedPoint { get; set; }
        public decimal TotalPoint { get; set; }
        public string RiskColorCode { get; set; } = "";
    }

    public class SurveyRecommendationReportIn
    {
        public Int16 OrgId { get; set; }
        public int AssignSurveyId { get; set; }
        public Int64 EmployeeId { get; set; }
    }
    public class SurveyRecommendationReportOut
    {
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        /// <summary>
        /// Not created by the class, so it is null until assigned; call Add only after assigning a
        /// list.
        /// </summary>
        public List<string> RecommendationList { get; set; }
    }

    public class SurveyAnalysisReportIn
    {
        public int OrgId { get; set; }
        public int AssignSurveyId { get; set; }
        public Int64 EmployeeId { get; set; }
    }
    public class SurveyAnalysisReportOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<SurveyAnalysisReport> SurveyAnalysisReport { get; set; }
    }
    public class SurveyAnalysisReport
    {
        public string Question { get; set; }
        public string? Answer { get; set; }
        public decimal EarnedPoint { get; set; }
        public decimal TotalPoint { get; set; }
        public decimal Percentage { get; set; }
        public string RiskTitle { get; set; }
        public string? Remark { get; set; }
    }

    public class HealthSurveyIntroOut
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public List<string> Guidelines { get; set; }
    }
    public class HealthSurveyIntroIn
    {
        public int AssignSurveyId { get; set; }
        public Int16 OrgId { get; set; }
    }
    /// <summary>
    /// One question with its answer options. SurveyParameterDetails is not created by the class, so
    /// it is null until filled.
    /// </summary>
    public class HealthSurveyParameterMaster
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public Int16 AnswerTypeId { get; set; }
        public string QuestionImage { get; set; }
        public int TotalPoints { get; set; }
        public string? SelectedAnswer { get; set; }
        public string? QuestionTypeTitle { get; set; }
        public int QuestionGroupId { get; set; }
        public int Answercount { get; set; }
        public int TotalCount { get; set; }
        public Int16 OrderIndex { get; set; }
        public string? Remark { get; set; }

        public List<SurveyParameterDetail> SurveyParameterDetails { get; set; }
    }
    public class SurveyParameterDetail
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Points { get; set; }
        public string? Description { get; set; }
        public string? RecommendationTips { get; set; }
        public bool IsRemark { get; set; }
    }
    /// <summary>
    /// Header of a submitted survey, with the answers held in HealthSurveyResponseDetail, a list
    /// that starts null.
    /// </summary>
    public class HealthSurveyResponseIn
    {
        public int Id { get; set; }
        public int AssignSurveyId { get; set; }
        public Int16 OrgId { get; set; }
        public Int64 EmployeeId { get; set; }
        public Int16 StatusId { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a response can be built without start or expiry times.
        /// </summary>
        public DateTime? FillupStartDateTime { get; set; }
        public DateTime? FillupExpireDateTime { get; set; }
        public List<HealthSurveyResponseDetailIn> HealthSurveyResponseDetail { get; set; }
    }
    public class HealthSurveyResponseDetailIn
    {
        public int Id { get; set; }
        public int SurveyResponseId { get; set; }
        public int QuestionId { get; set; }
        public int OptionId { get; set; }
        public string? Answer { get; set; }
        /// <summary>
        /// Decimal, while SurveyParameterDetail.Points is an int; an option's points convert to
        /// this implicitly without loss.
        /// </summary>
        public decimal EarnedPoints { get; set; }
        public decimal TotalPoints { get; set; }
        public string? Recommendation { get; set; }
        public string? Remark { get; set; }
    }
    public class HealthSurveyResponseOut
    {
        public int StatuCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
