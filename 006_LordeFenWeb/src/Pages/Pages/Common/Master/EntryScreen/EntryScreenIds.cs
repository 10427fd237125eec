using System.Collections.Generic;
using System.Data;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryScreen
{
    // Results of the entity procedures as the entry screen's import reads them: 1 saved, -1 already there.
    public enum InfoStatus { Updated = 1 }
    public enum EnumObject { duplicate = -1 }
    // The id of this sub-module is not in the repository: a value below 0 matches none.
    public enum Submodules { Common = -1 }

    internal static class EntryScreenListExtensions
    {
        public static DataTable ToDataTable<T>(this List<T> list) => CommonController.ConvertListToDataTable(list);
    }

    /// <summary>
    /// Hidden SQL texts that the entry screen reads. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    internal sealed class getentry
    {
        internal sealed class apwh { internal static readonly string s = ""; }
        internal sealed class aqps { internal static readonly string s = ""; }
        internal sealed class aqpt { internal static readonly string s = ""; }
        internal sealed class aqpw { internal static readonly string s = ""; }
        internal sealed class aqqn { internal static readonly string s = ""; }
        internal sealed class aqqu { internal static readonly string s = ""; }
        internal sealed class aqqy { internal static readonly string s = ""; }
        internal sealed class aqrc { internal static readonly string s = ""; }
        internal sealed class auia { internal static readonly string s = ""; }
        internal sealed class aukx { internal static readonly string s = ""; }
        internal sealed class auyv { internal static readonly string s = ""; }
        internal sealed class avad { internal static readonly string s = ""; }
    }
}
