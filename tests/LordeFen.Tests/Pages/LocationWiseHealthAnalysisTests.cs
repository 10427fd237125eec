using System.Runtime.CompilerServices;
using LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class LocationWiseHealthAnalysisTests
    {
        private static IndexModel Model() => (IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(IndexModel));

        /// <summary>
        /// The sector and division lists are looked up only for a chosen business or division; with
        /// none (0 or below) the screen gets an empty string and no query runs.
        /// </summary>
        [Theory]
        [InlineData("0")]
        public async Task Cascades_without_a_chosen_parent_answer_empty(string id)
        {
            Assert.Equal("", (await Model().OnGetBusinessOnChangeAsync("{\"Business\":" + id + "}")).Value);
            Assert.Equal("", (await Model().Get_LocationWiseHealthAnalysis("{\"Vertical\":" + id + "}")).Value);
        }
    }
}
