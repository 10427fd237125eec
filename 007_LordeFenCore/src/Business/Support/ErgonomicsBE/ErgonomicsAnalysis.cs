/*
 * Two data holders for ergonomics analysis. The first is one named row of high, medium, low and
 * no-risk values with a total and a percentage, all held as strings. The second is the filter that
 * selects such rows.
 */
namespace LordeFen.Core.Business.Support.ErgonomicsBE
{
    public class ErgonomicsAnalysisPagination
    {
        /// <summary>
        /// The default! initializers assign null while silencing nullable warnings, so these
        /// strings stay null until set.
        /// </summary>
        public string Name { get; set; } = default!;
        public string HighRiskValue { get; set; } = default!;
        public string LowRiskValue { get; set; } = default!;
        public string NoRiskValue { get; set; } = default!;
        public string MediumRiskValue { get; set; } = default!;
        public string TotalValue { get; set; } = default!;
        public string Percentage { get; set; } = default!;
    }

    public class ErgonomicsAnalysisFilter
    {
        /// <summary>
        /// For ints, default! is simply 0.
        /// </summary>
        public int OrgId { get; set; } = default!;
        public int SourceTypeId { get; set; } = default!;
        public int FilterType { get; set; } = default!;
        public int CompanyId { get; set; } = default!;
        public int CompanyGroupId { get; set; } = default!;
        public int SectorId { get; set; } = default!;
        public int VerticalId { get; set; } = default!;
    }
}
