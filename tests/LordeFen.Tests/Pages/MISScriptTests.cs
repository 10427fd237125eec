using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class MISScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public MISScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The location-wise health analysis, posted from its rendered filters as the script sends them for "View
        /// Details", has every period, hierarchy and paging key its handler reads, and reaches the report's SQL call
        /// (clConn.getDataSetAsync, which fails here for want of a SQL Server).
        /// </summary>
        [Fact]
        public async Task Location_wise_view_details_sends_the_filters_to_the_analysis_query()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MIS/LocationWiseHealthAnalysis/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["fromDate"] = "2026-01-01";
            body["toDate"] = "2026-06-30";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("HealthAnalysisEmployeeGet").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("clConn.getDataSetAsync"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }

        /// <summary>
        /// The health index parameter's Save sends the header, the IdHiddenField and the band grid as the three lists
        /// SaveDatas reads (Values[0], Values[1][0], Values[2]); with a type and a band typed in, the save reaches
        /// HealthParameterMasterDB.CreateHealthIndexParameterAdd.
        /// </summary>
        [Fact]
        public async Task Health_index_parameter_save_sends_header_and_bands_to_the_parameter_add()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MIS/HealthIndexParameterMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("Code", "HI1").Fill("FieldName", "Pulse").Fill("Points", "3").Body();
            Assert.True(body.ContainsKey("ddlParameterType"));
            body["ddlParameterType"] = "1";
            var band = (JObject)body["Details"][0];
            Assert.True(band.ContainsKey("Gender"));
            band["Gender"] = "1";
            string handler = page.Control("SaveDatas").GetAttributeValue("data-handler", "");
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, handler, page.BodyFor(handler, body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("HealthParameterMasterDB.CreateHealthIndexParameterAdd"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }

        /// <summary>
        /// Export Examination All Detail's "Save Examination Data" posts the chosen examination type and store location
        /// (ddlExaminationtype, ddlStoreLocation) as its JSON body, which SaveExaminationData reads and hands to the
        /// type's SQL call (clConn.getDataSetAsync). The screen itself can't open here (its drop-downs need SQL Server),
        /// so the antiforgery token comes from a screen that opens.
        /// </summary>
        [Fact]
        public async Task Save_examination_data_posts_the_type_and_store_location_to_its_query()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            var page = new ScriptCall(await (await client.GetAsync("/Pages/MIS/LocationWiseHealthAnalysis/Index")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, "/Pages/MIS/ExportExaminationAllDetail/Index", "SaveExaminationData",
                new JObject { ["ddlExaminationtype"] = "2", ["ddlStoreLocation"] = "3" });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Events.Any(e => e.Exception?.StackTrace is string s && s.Contains("clConn.getDataSetAsync") && s.Contains("OnPostSaveExaminationDataAsync")),
                string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
