namespace LordeFen.Core.Common
{
    // Audit arguments the saved employee reports hand on; their ids are not in the repository,
    // so each carries a negative placeholder.
    public enum AuditAction { GenerateReport = -1 }
    public enum Library { Employee = -1 }
}
