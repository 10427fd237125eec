/*
 * Searches a program's participants by free text and returns rows with the department and the same
 * source id and type pair that MHIScoreUpdation uses.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class SearchProgramParticipantRequest
{
    public int ProgramId { get; set; }
    public string SearchText { get; set; }
}

public class SearchProgramParticipantList
{
    public long ProgramParticipantId { get; set; }
    public string ParticipantCode { get; set; }
    public string ParticipantName { get; set; } = string.Empty;
    public int ParticipantDepartmentId { get; set; }
    public long ParticipantSourceId { get; set; }
    public short ParticipantSourceTypeId { get; set; }
}
