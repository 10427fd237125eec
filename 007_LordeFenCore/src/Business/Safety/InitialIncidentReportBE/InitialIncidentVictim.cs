/*
 * One victim row for an incident. It names an employee by id or, through OtherEmployeeName,
 * someone outside that id. It records contractor, service period, body part, injury type,
 * eyewitnesses, lost mandays, and severity and frequency ids, plus display names for the lookups.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class InitialIncidentVictim
    {
        public int Id { get; set; }
        public int IncidentId { get; set; }
        public int IncidentSubId { get; set; }
        public long EmployeeId { get; set; }
        public int DepartmentId { get; set; }
        public int LocationId { get; set; }
        public int CompanyId { get; set; }
        public string OtherEmployeeName { get; set; }
        public int ContractorId { get; set; }
        /// <summary>
        /// A float, so fractional service periods can be stored. The unit is not set by this class.
        /// </summary>
        public float TotalServicePeriod { get; set; }
        /// <summary>
        /// Held as an int id and not as text, like InjuryTypeId. Only InjuryType has a matching
        /// display name here.
        /// </summary>
        public int InjuredBodyPart { get; set; }
        public int InjuryTypeId { get; set; }
        public string Eyewitnesses { get; set; }
        public int LostExpectedMandays { get; set; }
        public int SeverityId { get; set; }
        public int FrequencyId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Unlike most rows in this namespace, this class has no created or updated timestamps and
        /// no UpdatedUserId.
        /// </summary>
        public long CreatedUserId { get; set; }
        public string IIRNo { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string InjuryType { get; set; }
        public string ContractorName { get; set; }
    }
}
