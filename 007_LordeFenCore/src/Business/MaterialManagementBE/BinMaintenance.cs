/*
 * Declares an empty internal class with no members, state or behaviour.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    class BinMaintenance
    {
    }
}
