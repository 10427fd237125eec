/*
 * Runs the compliance criteria page's report-change handler on its own. A page model is made
 * without its constructor and given an empty examination-type list. It is then handed JSON naming
 * a report, and the single item answered must carry the expected text and value.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Xunit;
using Compliance = LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria;

namespace LordeFen.Tests.Pages
{
    public class ExaminationReportCriteriaTests
    {
        /// <summary>
        /// The compliance criteria offer one examination type for the periodic and pre-employment reports.
        /// </summary>
        [Theory]
        [InlineData("4", "Periodic", "1")]
        [InlineData("7", "Periodic", "1")]
        [InlineData("3", "Pre Employment", "2")]
        [InlineData("8", "Pre Employment", "2")]
        [InlineData("\"Periodic\"", "Periodic", "1")]
        public async Task Compliance_report_picks_its_single_examination_type(string report, string text, string value)
        {
            // GetUninitializedObject skips constructors and field initializers, so no services are
            // needed; only ddlExaminationType is set before the call.
            var model = (Compliance.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(Compliance.IndexModel));
            model.ddlExaminationType = new List<SelectListItem>();

            // For example, "4" builds {"Report":4}, while the last row sends the quoted string
            // "Periodic".
            var result = await model.OnPostChangeReportDropDownAsync("{\"Report\":" + report + "}");

            var item = Assert.Single(Assert.IsType<List<SelectListItem>>(result.Value));
            Assert.Equal((text, value), (item.Text, item.Value));
        }
    }
}
