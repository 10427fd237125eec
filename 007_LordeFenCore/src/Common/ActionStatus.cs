namespace LordeFen.Core.Common
{
    /// <summary>
    /// Status codes that data-access classes and controllers hand back in StatusCode; ids not known
    /// from the code carry negative placeholders.
    /// </summary>
    public enum ActionStatus
    {
        Fail = -1,
        Invalid = 0,
        Success = 1,
        Exists = -2,
        Fail_Not_Mapped = -3,
        Fail_Signature_Not_Available = -4
    }
}
