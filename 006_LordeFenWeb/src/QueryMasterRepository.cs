namespace LordeFen.Web
{
    /// <summary>
    /// Holders of the login screen's SQL texts, hidden like those of mr. Their text is not in this
    /// repository, so each holds none.
    /// </summary>
    internal sealed partial class QueryMasterRepository
    {
        internal sealed class AqsmQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AqspQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AqtbQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AqtvQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AtbyQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AtqfQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AvgaQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AvgdQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AvgqQueryMasterRepository { internal static readonly string s = string.Empty; }
        internal sealed class AvnqQueryMasterRepository { internal static readonly string s = string.Empty; }
    }
}
