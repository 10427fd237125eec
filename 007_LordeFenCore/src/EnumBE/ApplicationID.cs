namespace LordeFen.Core.EnumBE
{
    // The application a record belongs to, as the audit log records it; the ids are not in the
    // repository, so each carries a negative placeholder.
    public enum ApplicationID { Hrm_App = -1 }
}
