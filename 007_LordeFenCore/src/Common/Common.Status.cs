/*
 * Adds a Status enum to Common whose Success is 1, the same value as ActionStatus.Success.
 */
namespace LordeFen.Core.Common
{
    public partial class Common
    {
        public enum Status
        {
            Success = 1
        }
    }
}
