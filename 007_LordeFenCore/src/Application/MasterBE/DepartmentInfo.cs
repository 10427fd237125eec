namespace LordeFen.Core.Application.MasterBE;

/// <summary>
/// A department that a speciality can be linked to.
/// </summary>
public class DepartmentInfo : Department
{
}
