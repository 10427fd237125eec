namespace LordeFen.Web.Resources
{
    /// <summary>
    /// Holders the MIS dashboard's disease analysis reads (table markup and the disease-detail
    /// query), like the holders of mr; their texts are not in this repository, so each holds none.
    /// </summary>
    internal static class BillTable { internal static readonly string s = ""; }
    internal static class BodTableTag { internal static readonly string s = ""; }
    internal static class BorderTableTag { internal static readonly string s = ""; }
    internal static class DiseaseTableTag { internal static readonly string s = ""; }
    internal static class GetDiseaseDetail { internal static readonly string s = ""; }
    internal static class SubLocationHeaderTag { internal static readonly string s = ""; }
    internal static class TableTag { internal static readonly string s = ""; }
    internal static class TdEndTag { internal static readonly string s = ""; }
    internal static class TotalTrTdTag { internal static readonly string s = ""; }
}
