namespace LordeFen.Infrastructure.Helper
{
    public static partial class AuditHelper
    {
        // The id of this action is not in the repository: a value below 0 matches none.
        public enum ActionType { ViewScreen = -1 }
    }
}
