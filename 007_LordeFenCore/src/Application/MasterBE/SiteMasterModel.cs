/*
 * Nested tree for a site: a SiteMasterModel holds a list of Divisions, each Division a list of
 * Departments, and each Department a list of Units, with every level carrying an id, a name, head
 * and supervisor names and a Status flag. The lists are plain auto-properties with no initialiser,
 * so they start null and callers must create them before adding items.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Application.MasterBE;

public class SiteMasterModel
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string SiteHeadName { get; set; }
    public string SiteSupervisorName { get; set; }
    public bool Status { get; set; }
    public List<Division> Divisions { get; set; }
}

public class Division
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string DivisionHeadName { get; set; }
    public string DivisionSupervisorName { get; set; }
    public bool Status { get; set; }
    public long DivisionHeadUserId { get; set; }
    public long DivisionSupervisorId { get; set; }
    public List<Department> Departments { get; set; }
}

public class Department
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string DeptHeadName { get; set; }
    public string DeptSupervisiorName { get; set; }
    public bool Status { get; set; }
    public long DepartmentHeadUserId { get; set; }
    public long DepartmentSupervisorId { get; set; }
    public List<Unit> Units { get; set; }
}
public class Unit
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string UnitHeadName { get; set; }
    public string UnitSupervisorName { get; set; }
    public long UnitHeadUserId { get; set; }
    public long UnitSupervisorId { get; set; }
    /// <summary>
    /// Unit is the leaf level and holds no further list.
    /// </summary>
    public bool Status { get; set; }
}
