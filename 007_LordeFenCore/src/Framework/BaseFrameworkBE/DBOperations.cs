namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Record operations, logged in the audit trail by name.
    /// </summary>
    public enum DBOperations
    {
        Delete = -1
    }

    /// <summary>
    /// Lookup names the audit trail records: page actions by name, status flags by id.
    /// </summary>
    public static class CommonLookUp
    {
        public static class PageAction
        {
            public const string Download = "Download";
        }

        public static class StatusFlag
        {
            public const int Active = -1;
        }
    }
}
