/*
 * Input for submitting feedback against a provider, with an extra strXML string payload.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class FeedbackRequest
    {
        public Int64 ProviderId { get; set; }
        public Int16 PatientSourceTypeId { get; set; }
        public Int64 PatientSourceId { get; set; }
        public string Remark { get; set; }
        public string strXML { get; set; }
    }
}
