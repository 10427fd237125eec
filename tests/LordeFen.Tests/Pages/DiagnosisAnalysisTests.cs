using System.Data;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class DiagnosisAnalysisTests
    {
        private static IndexModel Model() => (IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(IndexModel));

        /// <summary>
        /// The department table sent for an AI insight keeps the text of linked cells, drops the
        /// departments whose counts are all 0 and gives the counts as numbers.
        /// </summary>
        [Fact]
        public void Report_table_is_sent_as_departments_with_counts()
        {
            var html = "<table><thead><tr><th>Department</th><th>A</th><th>B</th></tr></thead><tbody>"
                + "<tr><td><a href=\"#\">Ops</a></td><td>2</td><td>0</td></tr>"
                + "<tr><td>HR</td><td>0</td><td> 0 </td></tr></tbody></table>";

            var table = Model().ConvertHtmlStringToDataTable(html);

            Assert.Equal("Ops", Assert.Single(table.Rows.Cast<DataRow>())["Department"]);
            Assert.Equal("[{\"Department\":\"Ops\",\"A\":2,\"B\":0}]", Regex.Replace(IndexModel.ConvertDataTableToJson(table), @"\s", ""));
        }

        [Theory]
        [InlineData(null)]
        public void No_report_table_gives_nothing_to_send(string html)
        {
            var table = Model().ConvertHtmlStringToDataTable(html);

            Assert.Equal(0, table.Columns.Count);
            Assert.Equal(0, table.Rows.Count);
        }
    }
}
