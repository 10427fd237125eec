/*
 * Carries, as one flat object with no logic, organisation and location ids, employee identity and
 * contact fields, a health package id, patient source values and provider appointment fields.
 * Every member keeps its type default until a caller sets it.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class AssignEmployee
    {
        public long Id { get; set; }
        /// <summary>
        /// OrgId is short here while several other classes in this namespace use int, so copying
        /// from them needs a cast, and values outside -32768 to 32767 do not fit.
        /// </summary>
        public short OrgId { get; set; }

        /// <summary>
        /// The ids from SectorId through DepartmentId are strings rather than numbers, and they are
        /// stored as given with no parsing, so nothing here ensures they hold numeric text.
        /// </summary>
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string TargetGroupId { get; set; }
        public string FunctionId { get; set; }
        public string DepartmentGroupId { get; set; }
        public string GradeId { get; set; }
        public string EmployeeTypeId { get; set; }
        public string CompanyId { get; set; }
        public string EmployeeDesignationId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string LocationMainGroupId { get; set; }
        public string LocationSubGroupId { get; set; }
        public string LocationId { get; set; }
        public string StoreLocationId { get; set; }
        public string DepartmentId { get; set; }
        public string EmployeeFullName { get; set; }
        public string MobileNumber { get; set; }
        public string CompanyEmail { get; set; }
        public int SetupGroupId { get; set; }
        public string strXML { get; set; }
        public string EmployeeType { get; set; }
        public string EmployeeLocation { get; set; }
        public string OrganizationDepartment { get; set; }
        public string Company { get; set; }
        public int HealthPackageId { get; set; }
        public short PatientSourceTypeId { get; set; }
        public short Type { get; set; }
        public long PatientSourceId { get; set; }
        public int StatusId { get; set; }
        public int ProviderId { get; set; }
        public long ProviderAppointmentId { get; set; }
        public string AppointmentNumber { get; set; }
        public string ProviderName { get; set; }
        /// <summary>
        /// AppointmentDate is a string, so its format is whatever the caller supplies, and no date
        /// parsing or range check happens here.
        /// </summary>
        public string AppointmentDate { get; set; }
    }
}
