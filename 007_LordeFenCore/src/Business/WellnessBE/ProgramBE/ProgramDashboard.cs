/*
 * Shapes the program dashboard: a per-location chart of total, registered and attended employee
 * counts, the first and last values of each parameter, and a per-program effectiveness row.
 */
#nullable disable

using System.Collections.Generic;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class ProgramDashboard
{
    /// <summary>
    /// Both lists are uninitialized and stay null until assigned.
    /// </summary>
    public List<ProgramLocationChart> programLocationChart { get; set; }
    public List<ProgramParameters> programParameters { get; set; }
}

public class ProgramLocationChart
{
    public string LocationName { get; set; }
    public int TotalEmployee { get; set; }
    public int RegisteredEmployee { get; set; }
    public int AttendedEmployee { get; set; }
}

public class ProgramParameters
{
    public string ParameterType { get; set; }
    public string ParameterName { get; set; }
    /// <summary>
    /// FirstValue and LastValue are non-nullable decimals, so an unset value reads as 0.
    /// </summary>
    public decimal FirstValue { get; set; }
    public decimal LastValue { get; set; }
}

public class ProgramEffectiveness
{
    public string ProgramName { get; set; }
    public string ParameterName { get; set; }
    public int RegisteredParticipants { get; set; }
    public int ImprovedParticipants { get; set; }
    public decimal EfficiencyPercentage { get; set; }
    public decimal OverallProgramEffectiveness { get; set; }
}
