/*
 * Declares an empty class in the program namespace, with no members.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class MHIEmployeeCommonDetail
    {
    }
}
