/*
 * Request and reply shapes for employee vaccination records: a vaccine master look-up, a query for
 * one employee's vaccines, a record to save with an optional uploaded certificate, a listed entry
 * with its stored file, and a filtered history query.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class VaccinationEntity
    {
        public int OrgId { get; set; }
        public int VaccineMasterId { get; set; }
    }

    public class GetEmployeeVaccineIn
    {
        public long EmployeeId { get; set; }
        public int VaccineId { get; set; }
        public int VaccineTypeId { get; set; }
        public int OrgId { get; set; }
    }

    public class EmployeeVaccineIn
    {
        public long EmployeeId { get; set; }
        public int VaccineId { get; set; }
        public int VaccineTypeId { get; set; }
        /// <summary>
        /// A DateTime with no nullable form, so an absent value binds as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime VaccineDate { get; set; }
        public int VaccineDoseId { get; set; }
        public int VaccineLogId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public int Type { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// IFormFile is bound from a multipart form upload, so this request has to arrive as form
        /// data; FileName travels beside the uploaded file.
        /// </summary>
        public IFormFile VaccineCertificateIn { get; set; }
    }

    public class EmployeeVaccineOut
    {
        public int VaccineLogId { get; set; }
        public int VaccineId { get; set; }
        public string Vaccine { get; set; }
        public int VaccineTypeId { get; set; }
        public string VaccineType { get; set; }
        public DateTime VaccineDate { get; set; }
        public int VaccineDoseId { get; set; }
        /// <summary>
        /// The listed entry carries only the file's name and path, not its content, unlike
        /// EmployeeVaccineIn.
        /// </summary>
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }

    public class MyVaccineIn
    {
        public long EmployeeId { get; set; }
        public int VaccineId { get; set; }
        /// <summary>
        /// This history query filters by VaccineTypeDetailId and IsObsolete instead of the
        /// VaccineTypeId that the other requests use, and adds a date range.
        /// </summary>
        public int VaccineTypeDetailId { get; set; }
        public bool IsObsolete { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
    }
}
