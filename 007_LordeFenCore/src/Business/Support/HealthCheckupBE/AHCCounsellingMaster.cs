/*
 * Flat, mutable record for one employee's health-checkup counselling entry. It holds identity,
 * status, provider, appointment, organisational and test-result data in one object, with no logic
 * or validation. Numeric fields default to zero, strings to null, and non-nullable DateTime fields
 * to DateTime.MinValue, so an unset field looks the same as a zero or empty value.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCCounsellingMaster
    {
        public Int64 Id { get; set; }
        public Int64 BusinessSectorId { get; set; }
        public Int64 EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public Int32 StatusTypeId { get; set; }
        public Int32 StatusId { get; set; }
        public string Status { get; set; }
        public string RejectReason { get; set; }
        public string FileName { get; set; }
        public string MobileNumber { get; set; }
        public string Department { get; set; }
        public string CompanyEmail { get; set; }
        public Int64 RoundGroupId { get; set; }
        public Int64 HealthIndicatorId { get; set; }
        public Int64 DoctorId { get; set; }
        public Int16 OrgId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsExcelUploaded { get; set; }
        /// <summary>
        /// Plain string with no structure enforced here; whatever fills it must produce text in the
        /// form its reader expects.
        /// </summary>
        public string strXML { get; set; }
        public Int64 ProviderId { get; set; }
		public string ProviderName { get; set; }
        public Int32 configId { get; set; }
        public string AppointmentNumber { get; set; }
        public DateTime AppointmentDate { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
		/// <summary>
		/// From here to GradeId the organisational ids are strings, not numbers like EmployeeId
		/// above. They default to null, and nothing here checks that they parse as numbers.
		/// </summary>
		public string SectorId { get; set; }
		public string VerticalId { get; set; }
		public string CompanyGroupId { get; set; }
		public string CompanyId { get; set; }
		public string LocationMainGroupId { get; set; }
		public string LocationSubGroupId { get; set; }
		public string LocationId { get; set; }
		public string FunctionId { get; set; }
		public string DepartmentGroupId { get; set; }
		public string DepartmentId { get; set; }
		public string EmployeeTypeId { get; set; }
		public string TargetGroupId { get; set; }
		public string EmployeeDesignationId { get; set; }
		public string GradeId { get; set; }

        /// <summary>
        /// The Entity-suffixed strings are a separate set from the matching plain ids above.
        /// Setting one does not set the other, so each must be filled on its own.
        /// </summary>
        public string SectorIdEntity { get; set; }
        public string VerticalIdEntity { get; set; }
        public string CompanyGroupIdEntity { get; set; }
        public string CompanyIdEntity { get; set; }
        public string GradeIdEntity { get; set; }
        public string FunctionIdEntity { get; set; }
        public string StoreLocationIdEntity { get; set; }
        public string Location { get; set; }
		public string ExaminationStoreLocation { get; set; }
        public string StoreLocationId { get; set; }
		/// <summary>
		/// EmployeeStoreLocationId is an int, while StoreLocationId just above is a string, so the
		/// two cannot be compared without a conversion.
		/// </summary>
		public int EmployeeStoreLocationId { get; set; }
		public string Sonography { get; set; }
		public string Xray { get; set; }
		public string ECG { get; set; }
		public string Echo { get; set; }
		public string TMT { get; set; }
		public string AbnormalFindings { get; set; }
		public string Business { get; set; }
		/// <summary>
		/// IsCounselling and IsCounsellingDone are Int32, not bool, so any integer is accepted.
		/// Code that reads them must decide how values other than 0 and 1 are treated.
		/// </summary>
		public Int32 IsCounselling { get; set; }
		public Int32 IsCounsellingDone { get; set; }
		public string CounsellingRemark { get; set; }
		public string DocumentReuploadRemark { get; set; }
		public Int64 CounsellingRemarkId { get; set; }
		/// <summary>
		/// CounsellingDate and ExaminationDate are strings, unlike AppointmentDate, so their date
		/// format is whatever the producer wrote.
		/// </summary>
		public string CounsellingDate { get; set; }
		public string CSVNonPathoParameters { get; set; }
        public string AssignByDoctorName { get; set; }
        public string AssignToDoctorName { get; set; }
        /// <summary>
        /// AssignDate is the only nullable DateTime in the class, so "not assigned" can be told
        /// apart from a real date. The other dates fall back to DateTime.MinValue instead.
        /// </summary>
        public DateTime? AssignDate { get; set; }
		public string SetupId { get; set; }
		public string PatientSourceId { get; set; }
		public string ExaminationType { get; set; }
		public string DoctorExtensionNo {  get; set; }
		public string Code { get; set; }
		public string ExaminationDate { get; set; }
		/// <summary>
		/// ProviderAppointmentIds is a single string here, whereas ProviderAppointment keeps the
		/// same name as a List&lt;int&gt;. Moving data between the two needs an explicit
		/// conversion.
		/// </summary>
		public string ProviderAppointmentIds { get; set; }
		public string HealthIndicator {  get; set; }
        public string MailSubject {  get; set; }
        public string MailTemplate {  get; set; }

        public string Reportingmanagermail {  get; set; }
        public string ccEmail {  get; set; }
        public string Gender {  get; set; }
        public string AssignedDoctor {  get; set; }
    }
}
