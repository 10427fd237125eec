namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The audit kinds the Hrm screens hand to the audit log; their ids are not in the repository,
    /// so each carries a negative placeholder.
    /// </summary>
    public static class clAuditLog
    {
        public static class AuditType
        {
            public const int HRM = -1;
        }
    }
}
