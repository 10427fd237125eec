/*
 * Holds the filters, paging values and result rows of an employee or dependent search in one
 * object. It spans employee and dependent ids, organisation and location ids, names, contact and
 * address details, the IsonSugarMedication and IsonBPMedication filters, and risk flags. Sector,
 * vertical, group, company, grade, function and store location ids are held as strings.
 * ResultObject holds a single result and SearchResultObject the list. Reference-type strings are
 * marked nullable, so an unset filter is null rather than empty.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Core.Application.SearchBE
{

    public class EmployeeSearch
    {
        /// <summary>
        /// ResultObject is a field rather than a property, unlike every other member here, so code
        /// that reflects over properties only will not see it.
        /// </summary>
        public EmployeeSearchResult ResultObject;
        public int OrgId { get; set; }
        public string? DepartmentName { get; set; }
        public string? DesignationName { get; set; }
        public string? DependentNameRelation { get; set; }
        public int RelationId { get; set; }
        public string? Relation { get; set; }
        /// <summary>
        /// EmployeeId, DependentId and Id are long while most other ids are int; keep the wider
        /// type when copying.
        /// </summary>
        public long EmployeeId { get; set; }
        public long DependentId { get; set; }
        public string? DependentName { get; set; }
        public int EmployeeLocationId { get; set; }
        public int DesignationId { get; set; }
        public decimal Age { get; set; }
        public int DepartmentId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public int ProcessTypeId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int CauseId { get; set; }
        public string? TypeName { get; set; }
        public int EmployeeCompanyId { get; set; }
        /// <summary>
        /// These ids are strings while the other ids are int; nothing here parses or checks them.
        /// </summary>
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int TargetGroupId { get; set; }
        public int PageIndex { get; set; }
        public bool IsIndividualWithOpd { get; set; }
        /// <summary>
        /// These two are strings while IsIndividualWithOpd is a bool; nothing here limits their
        /// values.
        /// </summary>
        public string? IsonSugarMedication { get; set; }
        public string? IsonBPMedication { get; set; }
        public bool IsNumeric { get; set; }
        public int RiskCategoryChecked { get; set; }
        public string? LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? FirstName { get; set; }
        public string? EmailId { get; set; }
        public string? Remark { get; set; }
        public string? Salutation { get; set; }
        public int SalutationId { get; set; }
        public string? MaritalStatus { get; set; }
        public int MaritalStatusId { get; set; }
        public string? Gender { get; set; }
        public int GenderId { get; set; }
        public string? CountryTitle { get; set; }
        public int CountryId { get; set; }
        public string? StateTitle { get; set; }
        public int StateId { get; set; }
        public string? CityTitle { get; set; }
        public int CityId { get; set; }
        public string? Area { get; set; }
        public int AreaId { get; set; }
        public string? ZipCode { get; set; }
        public string? StreetFour { get; set; }
        public string? StreetThree { get; set; }
        public string? StreetTwo { get; set; }
        public string? StreetOne { get; set; }
        public string? MobileNumber { get; set; }
        /// <summary>
        /// DOB and DateOfBirth are independent; each is DateTime.MinValue until set.
        /// </summary>
        public DateTime DOB { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string? EmployeeName { get; set; }
        public long Id { get; set; }
        public string? UserId { get; set; }
        public string? EmployeeCode { get; set; }
        public string? ProgramName { get; set; }
        public string? EmailAddress { get; set; }
        /// <summary>
        /// Paging values default to zero and are not validated here.
        /// </summary>
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }
        public IList<EmployeeSearchResult> SearchResultObject { get; set; }
        /// <summary>
        /// This is a long, unlike the int ParticipantSourceTypeId; the two are set independently.
        /// </summary>
        public long VertigoParticipantSourceTypeId { get; set; }
    }
}
