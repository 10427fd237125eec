/*
 * Access levels with the non-contiguous codes 2, 4, 5 and 10.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum AccessType
    {
        Full_Level_Access = 2,
        Functional_Level_Access = 4,
        Operator_Level_Access = 5,
        Employee_Level_Access = 10
    }
}
