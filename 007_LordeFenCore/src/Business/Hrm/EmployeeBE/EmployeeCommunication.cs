/*
 * Carries one employee's contact record: present, permanent and emergency addresses, each kept as
 * an id, a single-string form and separate street, country, state, city, zip and contact parts,
 * plus phone, extension, email and mobile values and audit user ids. Nothing keeps the
 * single-string address in step with its parts.
 */
using LordeFen.Core.Common;

namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeCommunication
{
    public long EmployeeCommunicationId { get; set; }

    public long EmployeeId { get; set; }

    public string? EmployeeName { get; set; }

    /// <summary>
    /// The id and the PresentAddress string beside it are set independently, and the permanent and
    /// emergency pairs work the same way.
    /// </summary>
    public long PresentAddressId { get; set; }

    public string? PresentAddress { get; set; }

    public long PermanentAddressId { get; set; }

    public string? PermanentAddress { get; set; }

    public long EmergencyAddressId { get; set; }

    public string? EmergencyAddress { get; set; }

    /// <summary>
    /// PhoneNoCompany and ExtensionNo further down are separate properties, so writing
    /// CompanyPhoneNo or ExtensionNumber leaves them unchanged.
    /// </summary>
    public string? CompanyPhoneNo { get; set; }

    public string? ExtensionNumber { get; set; }

    public string? CompanyEmail { get; set; }

    public long UpdatedUserId { get; set; }
    public string PersonalEmail { get; set; }

    public string? MobileNumber { get; set; }

    /// <summary>
    /// Non-nullable, so an instance that never had it set holds DateTime.MinValue.
    /// </summary>
    public DateTime UpdatedDateTime { get; set; }

    public string? PresentStreetOne { get; set; }

    public string? PresentStreetTwo { get; set; }

    public string? PresentStreetThree { get; set; }

    public string? PresentCountry { get; set; }

    public string? PresentState { get; set; }

    public string? PresentCity { get; set; }

    public string? PresentZipCode { get; set; }
    public string? PresentContactNo { get; set; }

    public string? PermanentStreetOne { get; set; }

    public string? PermanentStreetTwo { get; set; }

    public string? PermanentStreetThree { get; set; }

    public string? PermanentCountry { get; set; }

    public string? PermanentState { get; set; }

    public string? PermanentCity { get; set; }

    public string? PermanentZipCode { get; set; }
    public string? PermanentContactNo { get; set; }

    public string? EmergencyStreetOne { get; set; }

    public string? EmergencyStreetTwo { get; set; }

    public string? EmergencyStreetThree { get; set; }

    public string? EmergencyCountry { get; set; }

    public string? EmergencyState { get; set; }

    public string? EmergencyCity { get; set; }

    public string? EmergencyZipCode { get; set; }
    public string? EmergencyContactNo { get; set; }

    public string? PhoneNoCompany { get; set; }

    public string? ExtensionNo { get; set; }

    public long CreatedUserId { get; set; }

}
