namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Module category the notification-group audit entries name; its id is not in the repository.
    public static class ModuleCategory
    {
        public const int Alert = -1;
    }
}
