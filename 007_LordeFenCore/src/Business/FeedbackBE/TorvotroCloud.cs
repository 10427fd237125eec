/*
 * Defines the shapes for the feedback feature: templates and their questions, a submitted feedback
 * with its answers, lookup masters for category and type, search inputs, and dashboard count rows.
 * Several types pair a raw value with a display string, such as PriorityId with PriorityString or
 * IsAnonymus with IsAnonymusString, and the strings are filled by whoever builds the object, not
 * derived here. Answer options travel as text in AnswerValues, and EmployeeFeedbackQuestionList
 * also offers AnswerValueList; nothing in these classes splits one into the other.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.FeedbackBE
{
    public class EmployeeFeedbackResponse
    {
        public int FeedbackId { get; set; }
        public int FeedbackTemplateId { get; set; }
        public string TemplateName { get; set; }
        public int FeedbackCategoryId { get; set; }
        public string CategoryName { get; set; }
        public int FeedbackTypeId { get; set; }
        public string TypeName { get; set; }
        /// <summary>
        /// Expiry is text here while FeedbackTemplate keeps it as DateTime?, and IsExpired is a
        /// separate flag that this class does not keep in agreement with the date.
        /// </summary>
        public string ExpiryDate { get; set; }
        public bool IsExpired { get; set; }
        public short PriorityId { get; set; }
        public string PriorityString { get; set; }
        public short StatusId { get; set; }
        public string? StatusIdString { get; set; }
        public string SourceDetail { get; set; }
    }

    public class EmployeeFeedbackQuestionList
    {
        public int QuestionId { get; set; }
        public string QuestionText {  get; set; }
        public string AnswerValues { get; set; }
        /// <summary>
        /// List form of the options; it stays null unless set, so check it before iterating.
        /// </summary>
        public List<string> AnswerValueList { get; set; }
        public short AnswerType {  get; set; }
        public bool Required { get; set; }
        public short QuestionOrder { get; set; }
        public int AnswerId { get; set; }
        public string AnswerText { get; set; }
        /// <summary>
        /// An int here, while EmployeeFeedbackAnswer.AnswerRating is a short, so copying a rating
        /// into an answer needs a cast.
        /// </summary>
        public int AnswerRating { get; set; }
    }

    public class EmployeeFeedbackQuestionSearch
    {
        public int FeebackId { get; set; }
        public int FeedbackTemplateId { get; set; }
        public long EmployeeId { get; set; }
    }

    public class EmployeeFeedbackAnswer
    {
        public int Id { get; set; }
        public int FeedbackTemplateDetailId { get; set; }
        public long TargetSourceId { get; set; }
        public string AnswerText { get; set; }
        public short AnswerRating { get; set; }
        /// <summary>
        /// Nullable, so an answer can exist with no feedback or user set; EmployeeFeedback.Id is an
        /// int, so it fits here without conversion.
        /// </summary>
        public int? FeedbackId { get; set; }
        public long? UserId { get; set; }
    }

    public class FeedbackTemplate
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public string Name { get; set; }
        public int FeedbackCategoryId { get; set; }
        /// <summary>
        /// Display strings default to empty rather than null, so they can be shown or joined
        /// without a null check; the matching raw values are never converted into them here.
        /// </summary>
        public string CategoryName { get; set; } = string.Empty;
        public int FeedbackTypeId { get; set; }
        public string TypeName { get; set; } = string.Empty;
        public string? FeedbackDescription { get; set; }
        public bool IsAnonymus { get; set; }
        public string IsAnonymusString { get; set; } = string.Empty;
        /// <summary>
        /// Null means no moment was given; the String twin beside each date is not refreshed when
        /// the date changes.
        /// </summary>
        public DateTime? ExpireDuration { get; set; }
        public string ExpireDurationString { get; set; } = string.Empty;
        public DateTime? TrigerDuration { get; set; }
        public string TrigerDurationString { get; set; } = string.Empty;
        public short Priority { get; set; }
        public string PriorityString { get; set; } = string.Empty;
        public bool IsObsolete { get; set; }
        public string IsObsoleteString { get; set; } = string.Empty;
        public bool CanAssign { get; set; }
        public string CanAssignString { get; set; } = string.Empty;
        public long UserId { get; set; }
        public long? CreatedUserId { get; set; }
        /// <summary>
        /// Not nullable, unlike UpdatedDatetime, so an unset instance reports DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDatetime { get;  set; }
        public long? UpdatedUserId { get; set; }
        public DateTime? UpdatedDatetime { get; set; }
    }

    public class FeedbackTemplateSearch
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public int FeedbackCategoryId { get; set; }
        public int FeedbackTypeId { get; set; }
        public short PriorityId { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; }
    }

    public class FeedbackCommonMaster
    {
        public int Id { get; set; }
        public string? Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// An int rather than a bool, and IsActive is a separate string, so the two are stored
        /// independently and neither is computed from the other.
        /// </summary>
        public int IsObsolete { get; set; }
        public string IsActive { get; set; }
    }

    /// <summary>
    /// Adds nothing to the shared master, giving category rows their own type name.
    /// </summary>
    public class FeedbackCategoryMaster : FeedbackCommonMaster { }
    public class FeedbackTypeMaster : FeedbackCommonMaster 
    {
        /// <summary>
        /// The only member the type master adds over the shared base.
        /// </summary>
        public long FeedbackScale { get; set; }
    }

    public class FeedbackCommonSearch
    {
        public int Id { get; set; }  
        public int QuestionId { get; set; }
        /// <summary>
        /// A short here, unlike the int in FeedbackCommonMaster and the bool in templates and
        /// questions, so each filter value must be converted by the caller.
        /// </summary>
        public short IsObsolete { get; set; }
        public short OrgId { get; set; }
    }

    public class FeedbackTemplateQuestion
    {   
        public int Id { get; set; }
        public int? FeedbackTemplateId { get; set; }
        public string QuestionText { get; set; }
        /// <summary>
        /// Defaults to empty, so a question with no options carries an empty string rather than
        /// null.
        /// </summary>
        public string AnswerValues { get; set; } = string.Empty;
        public short AnswerType { get; set; }
        public short OrderIndex { get; set; }
        public bool IsRequired { get; set; }
        public bool IsObsolete { get; set; }
        public long? UserId { get; set; }
    }

    public class FeedbackAllDetail
    {
        public int FeedbackTemplateId { get; set; }
        public string? FeedbackName {  get; set; }
        public string? IsAnonymus { get; set; }
        public string? ExpireDurationFormatted { get; set; }
        public string? Priority { get; set; }
        public string? CategoryName { get; set; }
        public string? TypeName { get; set; }
    }

    public class FeedbackAllDetailSearch
    {
        public int FeedbackTemplateId { get; set; }
        public long UserId {  get; set; }
        public short OrgId { get; set; }
    }

    public class FeedbackDashboardCountSearch
    {
        public long ParticipantSourceId { get; set; }
        public short OrgId { get; set; }
    }

    public class EmployeeFeedbackDashboardCount
    {
        public short StatusId { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// Count for the one status named in the row, so a full dashboard needs one instance per
        /// status.
        /// </summary>
        public int FeedbackCount { get; set; }
         
    }

    public class AdminFeedbackDashboardCount
    {
        public string StatusName { get; set; }
        /// <summary>
        /// Unlike the employee row, this shape carries Assigned, Closed and Expired counts side by
        /// side under one StatusName.
        /// </summary>
        public int Assigned { get; set; }
        public int Closed { get; set; }
        public int Expired {  get; set; }
    }
}
