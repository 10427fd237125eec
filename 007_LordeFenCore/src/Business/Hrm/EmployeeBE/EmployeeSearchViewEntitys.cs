/*
 * Carries employee and dependent search values with paging state: identity, names, contact,
 * address, relation, salutation and organisation fields, page index, size and start index, a total
 * record count, and a list of EmployeeSearchResult rows. Every member is an auto-property, so
 * nothing is computed or checked.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeSearchViewEntitys
{
    public int Age { get; set; }
    public string? Area { get; set; }

    public int AreaId { get; set; }

    public int CauseId { get; set; }

    public int CityId { get; set; }

    public string? CityTitle { get; set; }

    public int CountryId { get; set; }

    public string? CountryTitle { get; set; }

    /// <summary>
    /// DateOfBirth and DOB are two separate DateTime properties and Age is a separate int; none is
    /// derived from another, so each must be filled on its own.
    /// </summary>
    public DateTime DateOfBirth { get; set; }

    public int DepartmentId { get; set; }

    public string? DepartmentName { get; set; }

    public long DependentId { get; set; }

    public string? DependentName { get; set; }

    public string? DependentNameRelation { get; set; }

    public int DesignationId { get; set; }

    public string? DesignationName { get; set; }

    public DateTime DOB { get; set; }

    public string? EmailId { get; set; }

    public string? EmployeeCode { get; set; }

    public int EmployeeCompanyId { get; set; }

    public long EmployeeId { get; set; }

    public int EmployeeLocationId { get; set; }

    public string? EmployeeName { get; set; }

    public int EmployeeStoreLocationId { get; set; }

    public int EmployeeTypeId { get; set; }

    public int OtherTypeId { get; set; }

    /// <summary>
    /// PageIndex, PageSize and StartIndex are set independently; nothing here derives StartIndex
    /// from the other two, so it keeps its last assigned value when the page changes.
    /// </summary>
    public int PageIndex { get; set; }

    public int ViewFlag { get; set; }

    public string? EmployeeType { get; set; }

    public string? FirstName { get; set; }

    public string? Gender { get; set; }

    public int GenderId { get; set; }

    public long Id { get; set; }

    public bool IsNumeric { get; set; }

    public string? LastName { get; set; }

    public string? MaritalStatus { get; set; }

    public int MaritalStatusId { get; set; }

    public string? MiddleName { get; set; }

    public string? MobileNumber { get; set; }

    public int OrgId { get; set; }

    public int PageSize { get; set; }

    public int ParticipantSourceTypeId { get; set; }

    public int ProcessTypeId { get; set; }

    public string? Relation { get; set; }

    public int RelationId { get; set; }

    public string? Remark { get; set; }

    public string? Salutation { get; set; }

    public int SalutationId { get; set; }

    /// <summary>
    /// Null until assigned; TotalRecords is separate and matches the list's count only if a caller
    /// sets it so.
    /// </summary>
    public IList<EmployeeSearchResult>? SearchResultObject { get; set; }

    public int StartIndex { get; set; }

    public int StateId { get; set; }

    public string? StateTitle { get; set; }

    public string? StreetFour { get; set; }

    public string? StreetOne { get; set; }

    public string? StreetThree { get; set; }

    public string? StreetTwo { get; set; }

    public int TotalRecords { get; set; }

    public string? TypeName { get; set; }

    public string? ZipCode { get; set; }

}
