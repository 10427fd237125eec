/*
 * Master row for a survey assignment. It links a health survey and a setup, records a survey type
 * and a date window, and has location and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class AssignSurveyMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int HealthSurveyId { get; set; }
        public string SurveyTemplate { get; set; }
        public int SetupId { get; set; }
        /// <summary>
        /// SetupName and SurveyType are display text kept next to their ids; nothing here keeps
        /// them consistent.
        /// </summary>
        public string SetupName { get;set; }
        public int SurveyTypeId { get; set; }
        public string SurveyType { get; set; }
        /// <summary>
        /// FromDate and ToDate are non-nullable, so an unset window reads as DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Remark { get; set; }
        public short OrgId { get; set; }
        public long StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
