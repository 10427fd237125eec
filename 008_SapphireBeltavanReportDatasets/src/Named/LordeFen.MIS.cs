// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.MIS
{
    public class HealthAnalysisTotalCount : DataSet { public HealthAnalysisTotalCount() : base("HealthAnalysisTotalCount") { Tables.Add("pTotalHealthIndexGet"); } }
    public class OpdAnalysis : DataSet { public OpdAnalysis() : base("OpdAnalysis") { Tables.Add("pRptOPDAnalysis"); } }
    public class SummaryReport : DataSet { public SummaryReport() : base("SummaryReport") { Tables.Add("pRptSummary"); } }
    public class pCountHealthIndexGet_new : DataSet { public pCountHealthIndexGet_new() : base("pCountHealthIndexGet_new") { Tables.Add("pCountHealthIndexGet"); } }
}
