using Microsoft.Reporting.WebForms;

namespace LordeFen.Report.Pages
{
    /// <summary>
    /// Hands a data source of the main report on to its sub-reports (e.g. the "ReportInfo" header).
    /// </summary>
    public class RDLCSubReportProcessing
    {
        private readonly string orgId;

        public RDLCSubReportProcessing(string OrgId)
        {
            orgId = OrgId;
        }

        public void AddSubReportDataSource(ReportDataSource dataSource, ReportViewer reportViewer)
        {
            reportViewer.LocalReport.SubreportProcessing += (sender, e) =>
            {
                foreach (ReportDataSource added in e.DataSources)
                {
                    if (added.Name == dataSource.Name)
                        return;
                }
                e.DataSources.Add(dataSource);
            };
        }
    }
}
