/*
 * Mutable record of a provider appointment for a patient source, with status, audit and remark
 * fields. It also carries employee and provider display names, a date-range filter and
 * examination-type details in the same object.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderAppointment
    {
        public Int64 Id { get; set; }
        public Int32 PatientSourceTypeId { get; set; }
        public Int64 PatientSourceId { get; set; }
        public Int64 ProviderId { get; set; }
        public DateTime AppointmentDate { get; set; }
        public string PreferredTime { get; set; }
        public Int64 StoreLocationId { get; set; }
        public Int64 SetUpId { get; set; }
        public Int64 RoundGroupId { get; set; }
        public Int32 OrgId { get; set; }
        public Int32 StatusId { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsSendMail { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string DeviationReason { get; set; }
        public string Remark { get; set; }
        public string strXML { get; set; }
        /// <summary>
        /// ProviderAppointmentIds is a List&lt;int&gt; that defaults to null, not to an empty list,
        /// so it must be created before items are added. Its elements are int, while the Id above
        /// is Int64.
        /// </summary>
        public List<int> ProviderAppointmentIds { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ProviderName { get; set; }
        /// <summary>
        /// FromDate and ToDate are non-nullable, so an unset range reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public long ExaminationId { get; set; }
        public long ExaminationTypeNameId { get; set; }
        public string ExaminationTypeName { get; set; }
    }
}
