namespace LordeFen.Core.Application.MasterBE;

/// <summary>
/// The parent a criteria list is read by: a sector, a vertical or a function.
/// </summary>
public class BusinessMaster
{
    public int BusinessGroupId { get; set; }
    public int BusinessVerticalId { get; set; }
    public int BusinessFunctionId { get; set; }
}

/// <summary>
/// The department group a department list is read by.
/// </summary>
public class DepartmentMaster
{
    public int DepartmentGroupId { get; set; }
}
