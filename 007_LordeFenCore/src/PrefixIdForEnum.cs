namespace LordeFen.Core
{
    /// <summary>
    /// Role prefixes whose cached page lists the permission reset drops; their ids are not in the
    /// repository (placeholders).
    /// </summary>
    public enum PrefixIdForEnum
    {
        Doctor = -1,
        Client = -2,
        Operator = -3
    }
}
