/*
 * Defines the lookup shapes for program pickers: id and title entries, a search by id, location
 * and organization, program types and subtypes per organization, and a link from a coach to a
 * program.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;
public class ProgramList
{
    public int Id { get; set; }
    public string Title { get; set; }
}

public class ProgramSearch
{
    public int Id { get; set; }
    public long LocationId { get; set; }
    public int OrgId { get; set; }
}

public class ProgramType
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public int OrgId { get; set; }
}
public class ProgramSubType
{
    public int Id { get; set; }
    public int ProgramTypeMasterId { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public int OrgId { get; set; }
}
public class ProgramCoach
{
    /// <summary>
    /// Both ids are nullable; only DoctorEmployeeId must be set.
    /// </summary>
    public int? AutoId { get; set; }
    public int? ProgramId { get; set; }
    public long DoctorEmployeeId { get; set; }
}
