/*
 * Flat and summary shapes for the site hierarchy. SafetySiteModel repeats id, name, head and
 * supervisor ids and names and an active flag for each of site, division, department and unit in a
 * single row, so one object describes one path through all four levels. SiteInfo summarises a site
 * with the counts of its divisions, departments and units. SiteInfoRequestParam carries an id for
 * every level plus one head, one supervisor and an int EntryType.
 */
namespace LordeFen.Core.Application.MasterBE;

public class SafetySiteModel
{
    public long SiteId { get; set; }
    public string SiteName { get; set; }
    public long SiteHeadUserId { get; set; }
    public long SiteSupervisorId { get; set; }
    public string SiteHeadName { get; set; }
    public string SiteSupervisorName { get; set; }
    public bool SiteIsActive { get; set; }
    public long DivisionId { get; set; }
    public string DivisionName { get; set; }
    public long DivisionHeadUserId { get; set; }
    public long DivisionSupervisorId { get; set; }
    public string DivisionHeadName { get; set; }
    public string DivisionSupervisorName { get; set; }
    public bool DivisionIsActive { get; set; }
    public long DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public long DepartmentHeadUserId { get; set; }
    public long DepartmentSupervisorId { get; set; }
    public string DeptHeadName { get; set; }
    public string DeptSupervisiorName { get; set; }
    public bool DepartmentIsActive { get; set; }
    public long UnitId { get; set; }
    public string UnitName { get; set; }
    public long UnitHeadUserId { get; set; }
    public long UnitSupervisorId { get; set; }
    public string UnitHeadName { get; set; }
    public string UnitSupervisorName { get; set; }
    public bool UnitIsActive { get; set; }
    /// <summary>
    /// SiteFullPath is a single string beside the per-level fields; nothing in this type builds it
    /// from them.
    /// </summary>
    public string SiteFullPath { get; set; }
}

public class SiteInfo
{
    public long SiteId { get; set; }
    public string SiteName { get; set; }
    public long SiteHead { get; set; }
    public long SiteSupervisor { get; set; }
    public string SiteHeadName { get; set; }
    public string SiteSupervisorName { get; set; }
    public int DivisionCount { get; set; }
    public int DepartmentCount { get; set; }
    public int UnitCount { get; set; }
    /// <summary>
    /// The active flag is named isActive in lower case here and in SiteInfoRequestParam, unlike the
    /// Pascal-case flags in SafetySiteModel.
    /// </summary>
    public bool isActive { get; set; }
}

public class SiteInfoRequestParam
{
    public long Id { get; set; }
    public string Name { get; set; }
    public long SiteId { get; set; }
    public long DivisionId { get; set; }
    public long DepartmentId { get; set; }
    public long UnitId { get; set; }
    public long HeadUserId { get; set; }
    public long SupervisorId { get; set; }
    /// <summary>
    /// EntryType is an unconstrained int; its meaning rests with the callers that set and read it.
    /// </summary>
    public int EntryType { get; set; }
    public bool isActive { get; set; }
}
