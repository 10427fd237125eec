/*
 * Master row for a survey template, with code, title, a template type, a timeout in minutes, a
 * remark and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class SurveyTemplateMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public Int16 TemplateType { get; set; }
        /// <summary>
        /// Timeoutminutes is a plain int with no range check, so zero or a negative value is
        /// accepted.
        /// </summary>
        public int Timeoutminutes { get; set; }
        public string Remark { get; set; }
        public Int16 OrgId { get; set; }
        public bool IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
