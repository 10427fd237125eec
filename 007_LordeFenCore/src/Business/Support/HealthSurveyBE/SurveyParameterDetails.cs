/*
 * One scoring rule for a survey parameter: a value range and an age range as strings, a points
 * value, gender and organisation.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class SurveyParameterDetails
    {
        public int Id { get; set; }
        public int HealthSurveyParameterId { get; set; }
        public string FieldName { get;set; }
        /// <summary>
        /// The range bounds are strings, so matching an answer or age against them needs parsing
        /// first.
        /// </summary>
        public string FromValue { get; set; }
        public string ToValue { get; set; }
        public string FromAge { get; set; }
        public string ToAge { get; set; }
        public int Points { get; set; }
        public Int16 GenderId { get; set; }
        public Int16 OrgId { get; set; }

    }
}
