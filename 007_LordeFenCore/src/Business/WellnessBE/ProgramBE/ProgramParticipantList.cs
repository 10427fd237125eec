/*
 * One participant row of a program: id, code, name and department.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class ProgramParticipantList
{
    public long ProgramParticipantId { get; set; }
    public string ParticipantCode { get; set; }
    public string ParticipantName { get; set; }
    public string DepartmentName { get; set; }
}
