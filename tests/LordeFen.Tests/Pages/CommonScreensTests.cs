using System.Dynamic;
using LordeFen.Core;
using LordeFen.Web.Pages.Pages.Common.Master.ClinicMaster;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class CommonScreensTests
    {
        /// <summary>
        /// The clinic area search answers a prefix holding "%%" with no list, before it asks the
        /// database.
        /// </summary>
        [Fact]
        public async Task Clinic_area_search_with_a_double_percent_answers_no_list()
        {
            var clinic = new CommonClinicMaster(Options.Create(new ConnectionStrings()));
            dynamic data = new ExpandoObject();
            data.prefixText = "Nor%%th";
            data.count = 5;

            Assert.Null(await clinic.GetAreaList(data));
        }
    }
}
