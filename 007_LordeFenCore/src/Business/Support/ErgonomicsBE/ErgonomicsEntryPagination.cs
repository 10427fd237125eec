namespace LordeFen.Core.Business.Support.ErgonomicsBE
{
    /// <summary>
    /// A row of the ergonomics entry listing.
    /// </summary>
    public class ErgonomicsEntryPagination : ErgonomicsEntry
    {
    }
}
