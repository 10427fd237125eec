using System.Linq;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    /// <summary>
    /// Hidden SQL texts that EntryColor's Create screen reads by index. Their text is not in this
    /// repository, so each holds none.
    /// </summary>
    internal static class Sqlstring
    {
        internal static readonly string[] nmhrlzymlltdbghzslb = Enumerable.Repeat(string.Empty, 710).ToArray();
    }
}
