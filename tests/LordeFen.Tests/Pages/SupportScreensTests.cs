using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class SupportScreensTests
    {
        /// <summary>
        /// The ambulance asset check report takes the date range only for a configured (day/week)
        /// template, and heads the report with the HTML-encoded ambulance, year and month codes.
        /// </summary>
        [Theory]
        [InlineData(false, "@rAmbulanceId,@rCheckYear,@rCheckMonth,@rBuilder1,@rBuilder2")]
        [InlineData(true, "@rAmbulanceId,@rCheckYear,@rCheckMonth,@rFromDate,@rToDate,@rBuilder1,@rBuilder2")]
        public void Asset_check_report_parameters_follow_the_template_kind(bool isConfig, string expectedNames)
        {
            var parameters = IndexModel.GetParameters(4, 2026, 12, "AMB<1>", "2026", "Dec", "2026-12-01", "2026-12-31", isConfig);

            Assert.Equal(expectedNames, string.Join(",", parameters.Select(p => p.Name)));
            Assert.Equal("<b>Ambulance Code : </b>AMB&lt;1&gt;<br><b>Check Year : </b>2026<br><b>Check Month : </b>Dec<br>",
                parameters.Single(p => p.Name == "@rBuilder1").Value);
        }
    }
}
