namespace LordeFen.Core.Business.Hrm.EmployeeBE;

/// <summary>
/// One of an employee's addresses (present, permanent or emergency).
/// </summary>
public class EmployeeAddress
{
    public long Id { get; set; }
    public string StreetOne { get; set; }
    public string StreetTwo { get; set; }
    public string StreetThree { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string City { get; set; }
    public string ZipCode { get; set; }
    public string ContactNo { get; set; }
}
