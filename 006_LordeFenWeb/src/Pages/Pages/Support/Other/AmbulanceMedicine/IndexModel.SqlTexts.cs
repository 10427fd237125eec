namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceMedicine
{
    public partial class IndexModel
    {
        // The column list and the extra condition that the stock item filter query appends; their
        // text is not in this repository, so each holds none.
        private static readonly string queryName = string.Empty;
        private static readonly string SelectCondition = string.Empty;
    }

    // The audit log level id of a saved medicine list; not in this repository (placeholder below 0).
    public enum LogLevelType { Transaction = -1 }
}
