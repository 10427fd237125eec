/*
 * Checks that AddSubReportDataSource gets a data source to a sub-report. A temporary .rdlc with
 * one Subreport is written because LocalReport raises SubreportProcessing only when ReportPath
 * names an existing file, and the source must then be in the result of Process.
 */
using System.Data;
using System.IO;
using LordeFen.Report.Pages;
using Microsoft.Reporting.WebForms;
using Xunit;

namespace LordeFen.Report.Tests
{
    public class RDLCSubReportProcessingTests
    {
        [Fact]
        public void Sub_reports_of_the_report_get_the_data_source_handed_on()
        {
            string rdlc = Path.GetTempFileName();
            File.WriteAllText(rdlc, "<Report><Body><ReportItems><Subreport Name=\"Header\"><ReportName>ReportHeader</ReportName></Subreport></ReportItems></Body></Report>");
            var viewer = new ReportViewer();
            viewer.LocalReport.ReportPath = rdlc;
            var reportInfo = new ReportDataSource("ReportInfo", new DataTable());

            new RDLCSubReportProcessing("1").AddSubReportDataSource(reportInfo, viewer);

            Assert.Contains(reportInfo, viewer.LocalReport.Process());
            File.Delete(rdlc);
        }
    }
}
