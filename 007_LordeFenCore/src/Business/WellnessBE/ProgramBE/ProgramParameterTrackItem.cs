/*
 * Carries one user's batch of parameter readings, each tying a participant and a parameter to an
 * input id, a date and a value.
 */
#nullable disable

using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class SaveProgramParameterTrackRequest
{
    public long UserId { get; set; }
    public List<ProgramParameterTrackItem> ParameterTrackList { get; set; } = new();
}


public class ProgramParameterTrackItem
{
    public long ProgramParticipantId { get; set; }
    public int ProgramParameterId { get; set; }

    public byte InputId { get; set; }

    public DateTime InputDate { get; set; }

    /// <summary>
    /// Held as text, so a value in any format passes through.
    /// </summary>
    public string ProgramParameterValue { get; set; }
}
