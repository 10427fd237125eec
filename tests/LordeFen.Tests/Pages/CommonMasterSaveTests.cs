using System.Net;
using System.Data;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;
using Common = LordeFen.Core.Common.Common;
using EmployeeSearchMaster = LordeFen.Web.Pages.Pages.Common.Master.EmployeeSearchMaster.IndexModel;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommonMasterSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommonMasterSaveTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// A signed-in user who may open these screens but lacks their rights to delete or create, posting that delete or
        /// create anyway (with the form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("CityMaster/Update?handler=Delete&Name={0}&Id={1}", "CommonUtilityDB.DeleteRecord")]
        [InlineData("AgeGroupMaster/Update?handler=Delete&agegroupmasterid={1}", "AgeGroupMasterDB.DeleteRecord")]
        [InlineData("CountryMaster/Create?hdnNavId=1", "CountryMasterDB.CreateCountry")]
        public async Task Delete_or_create_without_the_right_reaches_no_data_class(string url, string member)
        {
            var client = SignedInSessionStore.WithReadRightOnly(
                ((int)CommonScreenId.Master.CityMaster, (int)TaskId.Common.CityMaster),
                ((int)CommonScreenId.Master.AgeGroupMaster, (int)TaskId.Common.AgeGroupMaster),
                ((int)CommonScreenId.Master.CountryMaster, (int)TaskId.Common.CountryMaster)).Client(factory);
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Common/Master/CountryMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync("/Pages/Common/Master/" + string.Format(url, Common.Encode("Pune"), Common.Encode("1")), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["CountryName"] = "Atlantis",
                ["Nationality"] = "Atlantean"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// Clinic Master's "Doctor Details" gives a clinic's doctors only for a clinic of the user's organisation: a
        /// clinic that the organisation's clinic list does not hold (here none, as no SQL Server answers) gets no details.
        /// </summary>
        [Fact]
        public async Task Clinic_doctor_details_of_a_clinic_not_of_the_users_organisation_are_not_read()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Common/Master/ClinicMaster/Update";
            var page = new ScriptCall(await client.GetStringAsync(url + "?id=" + Common.Encode("7"))).Fill("ClinicMaster.Id", "7");
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "DetailDoctorById", page.BodyFor("DetailDoctorById", page.Body()));

            Assert.False(errors.Reached("GetAllClinicsDetails"));
        }

        /// <summary>
        /// The employee search export writes every row: an empty cell of a number column stays empty and a negative
        /// amount keeps its sign.
        /// </summary>
        [Fact]
        public void Employee_export_keeps_rows_with_empty_number_cells_and_negative_values()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            table.Columns.Add("Balance", typeof(string));
            table.Rows.Add("Asha", DBNull.Value, "-5");
            var ds = new DataSet();
            ds.Tables.Add(table);

            var text = Encoding.Unicode.GetString(EmployeeSearchMaster.GetByteData_FromDataSet_ForExport(ds));

            Assert.Equal("Name\tAge\tBalance\t\r\nAsha\t\t-5\t\r\n", text);
        }

        /// <summary>
        /// A first aid box whose save the database does not take (no SQL Server answers here) stays on the
        /// form with "Save Failed", instead of being sent on as "Created Successfully".
        /// </summary>
        [Fact]
        public async Task First_aid_create_that_the_database_does_not_take_shows_save_failed()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Common/Master/FirstAidMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = page.Token,
                ["Code"] = "FA1",
                ["Name"] = "Workshop box",
                ["DepartmentId"] = "1"
            }));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Save Failed", await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Entity Color's bulk colour import, opened as a plain link (GET) or posted with the form's token by a user who
        /// may open the screen but lacks its create right, writes nothing: the import never reaches its data class.
        /// </summary>
        [Fact]
        public async Task Entity_color_bulk_import_by_a_link_or_without_the_right_writes_nothing()
        {
            var client = SignedInSessionStore.WithReadRightOnly((CommonScreenId.EntityColor, TaskId.EntityColor)).Client(factory);
            const string url = "/Pages/Common/Master/EntryColor/Create?handler=XMLString&entitytype=1&xmlstring=%3CColors%20EntityColor%3D%27fff%27%20%2F%3E";
            var form = SignedInSessionStore.FormFields(await client.GetStringAsync("/Pages/Common/Master/EntryColor/Index"));
            var errors = ErrorSink.Capture();

            await client.GetAsync(url);
            await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["__RequestVerificationToken"] = form["__RequestVerificationToken"] }));

            Assert.False(errors.Reached("ImportBulkColor"));
        }
    }
}
