/*
 * Gathers, with no logic, organisation, location and employee ids, name and contact fields, a
 * health package id, patient source values and an age range, all as settable properties. Every id
 * from SectorId to DepartmentId is a string. The members from SectorIdEntity to
 * StoreLocationIdEntity repeat seven of those names with an Entity suffix, so each of those seven
 * can carry two separate string values side by side.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class AssignHealthPackage
    {
        public long Id { get; set; }
        /// <summary>
        /// OrgId is short, so an int OrgId from another class in this namespace needs a cast, and
        /// it only fits if it lies within -32768 to 32767.
        /// </summary>
        public short OrgId { get; set; }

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
        /// <summary>
        /// Code, FirstName and LastName sit beside EmployeeFullName with nothing tying them
        /// together, so setting the parts never updates the full name, or the other way round.
        /// </summary>
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName  { get; set; }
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
        /// <summary>
        /// FromAge and ToAge are plain ints with no checks, so nothing here stops FromAge from
        /// being larger than ToAge or either from being negative; both read 0 until set.
        /// </summary>
        public int FromAge { get; set; }
        public int ToAge { get; set; }

        public string SectorIdEntity { get; set; }
        public string VerticalIdEntity { get; set; }
        public string CompanyGroupIdEntity { get; set; }
        public string CompanyIdEntity { get; set; }
        public string GradeIdEntity { get; set; }
        public string FunctionIdEntity { get; set; }
        public string StoreLocationIdEntity { get; set; }

    }
}
