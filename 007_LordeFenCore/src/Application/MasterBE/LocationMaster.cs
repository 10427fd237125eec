/*
 * Data holder for one location: its organisation, code and title, a postal address with city,
 * state and country held both as names and as ids, registration and licence numbers, free-text
 * descriptions of industry, processes and materials, a place in main and sub groups, and several
 * sets of form number, title and detail text. It has no logic, so every text field is carried
 * exactly as given.
 */
namespace LordeFen.Core.Application.MasterBE;

public class LocationMaster 
{
    public int Id { get; set; }
    public int OrgId { get; set; }
    public int JobId { get; set; }
    public string OrgName { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public string StreetOne { get; set; }
    public string StreetTwo { get; set; }
    public string StreetThree { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
    public string ZipCode { get; set; }
    public string PhoneNo { get; set; }
    public string FaxNo { get; set; }
    public string SmallAddress1 { get; set; }
    public string SmallAddress2 { get; set; }
    public string RegistrationNumber { get; set; }
    public string LicenceNumber { get; set; }
    public string EsicNumber { get; set; }
    public string EsicAddress1 { get; set; }
    public string EsicAddress2 { get; set; }
    public string NatureOfIndustry { get; set; }
    public string ByProduct { get; set; }
    public string DangerousOperation { get; set; }
    public string NatureOfTest { get; set; }
    public string RowMaterialUsed { get; set; }
    public string HazardousProcess { get; set; }
    public string Cmo { get; set; }
    public string NicNumber { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public long UpdatedUserId { get; set; }
    public bool IsActiveHealth { get; set; }
    /// <summary>
    /// CountryId and StateId sit beside CountryName and StateName; nothing in this type keeps the
    /// ids and names in step.
    /// </summary>
    public int CountryId { get; set; }
    public int StateId { get; set; }
    public string NatureofTestNonHazardous { get; set; }
    public string NameOfOccupier { get; set; }
    public string AddressOfOccupier { get; set; }
    /// <summary>
    /// LocationSubGroupId is nullable while LocationMainGroupId is not, so a location can have no
    /// sub group, but an unset main group reads as zero.
    /// </summary>
    public int? LocationSubGroupId { get; set; }
    public string LocationMainGroup { get; set; }
    public string LoctaionSubGroup { get; set; }
    public int LocationMainGroupId { get; set; }
    public string NameOfOrganization { get; set; }
    /// <summary>
    /// Four parallel triples follow, Form, PreForm, ComprehensiveForm and PreComprehensiveForm,
    /// each holding a number, a title and detail text as strings.
    /// </summary>
    public string FormNo { get; set; }
    public string FormTitle { get; set; }
    public string FormDetail { get; set; }
    public string PreFormNo { get; set; }
    public string PreFormTitle { get; set; }
    public string PreFormDetail { get; set; }
    public string ComprehensiveFormNo { get; set; }
    public string ComprehensiveFormTitle { get; set; }
    public string ComprehensiveFormDetail { get; set; }
    public string PreComprehensiveFormNo { get; set; }
    public string PreComprehensiveFormTitle { get; set; }
    public string PreComprehensiveFormDetail { get; set; }
    public string CertifyingSurgeon { get; set; }
}
