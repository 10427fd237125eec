/*
 * Holds one employee summary row: ids, code and names, group, department, grade, type, location
 * and company values, an XML string, a list of dropdown items, and row and record counters. Id,
 * EmployeeId and OrgId use explicit backing fields that behave the same as auto-properties.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeData
{
    private long _Id;
    public long Id
    {
        get { return _Id; }
        set { _Id = value; }
    }

    private long _EmployeeId;
    public long EmployeeId
    {
        get { return _EmployeeId; }
        set { _EmployeeId = value; }
    }

    /// <summary>
    /// Typed short, so it holds -32768 to 32767, narrower than the int OrgId in the other classes;
    /// assigning from an int needs an explicit cast.
    /// </summary>
    private short _OrgId;
    public short OrgId
    {
        get { return _OrgId; }
        set { _OrgId = value; }
    }

    public string? Code { get; set; }

    public string? FirstName { get; set; }

    public string? MiddleName { get; set; }

    public string? LastName { get; set; }

    public int EmployeeGroupId { get; set; }

    public string? EmployeeGroup { get; set; }

    public int DepartmentId { get; set; }

    public string? DepartmentName { get; set; }


    public string? EmployeeName { get; set; }

    public string? XML { get; set; }

    public bool IsBlank { get; set; }

    public int StatusId { get; set; }

    public int CategoryId { get; set; }
    public string? SubCategory { get; set; }
    public int EmployeeGradeId { get; set; }
    public string? EmployeeGrade { get; set; }

    public int EmployeeTypeId { get; set; }
    public string? EmployeeType { get; set; }

    public long LocationId { get; set; }
    public int CompanyId { get; set; }

    public string? FieldType { get; set; }
    public int GridId { get; set; }
    /// <summary>
    /// Items are MVC SelectListItem entries; the list is null until assigned.
    /// </summary>
    public List<SelectListItem>? ddlgrid { get; set; }

    public int CountOverTotalRecord { get; set; }
    public int RecordCount { get; set; }
    public int ROWNUMBER { get; set; }
    public int ROWNUMBER_New { get; set; }

}
