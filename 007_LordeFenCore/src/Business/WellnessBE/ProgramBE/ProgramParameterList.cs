/*
 * Names one parameter tracked within a program, with a long AutoID.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class ProgramParameterList
{
    public string ParameterName { get; set; }
    public int ProgramId { get; set; }
    public long AutoID { get; set; }

}
