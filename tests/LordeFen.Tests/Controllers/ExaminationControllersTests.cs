/*
 * Drives examination-related API actions through the signed-in post helper and checks one of two
 * things: the StatusCode and decrypted Data in each reply, or whether ErrorSink recorded a call to
 * a named data access member. Without a database, lookups find nothing and saves fail, so the
 * tests show how each action reports that and which follow-up calls it skips. The theory covers
 * bodies that hold a list under one key beside scalar values. The last test calls a private static
 * markup helper through reflection.
 */
using System.Reflection;
using System.Xml.Linq;
using LordeFen.Core.Common;
using LordeFen.Tests.Web;
using LordeFen.Web.Controllers;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class ExaminationControllersTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationControllersTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task Examination_posts_reach_their_data_access_and_report_what_it_answered()
        {
            // The three settings are handed to the helper. The upload configuration value
            // reappears in the GetConfiguration reply below.
            var post = SignedInSessionStore.Api(factory, new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive",
                ["Examination.IsAutoDispense"] = "False", ["OPD.IsEnableDispenseInPrescription"] = "False" });
            // One capture serves every post in this test, so each Reached check looks at
            // everything recorded so far.
            var errors = ErrorSink.Capture();

            // A department-head list for several employees reads the user id from its own field.
            var heads = await post("Examination/PeriodicFreezeEmployeeDepartmentHeadList", "{\"EmployeeIds\":\"11,12\",\"UserId\":2,\"Message\":\"m\"}");
            // StatusCode 1 means the action treated the list as handled even though the store call
            // failed.
            Assert.Equal(1L, heads["StatusCode"]);
            Assert.True(errors.Reached("ExaminationDB.PeriodicFreezeEmployeeDepartmentHeadList"));

            // A past-history list with its numeric history id reaches the store.
            await post("Examination/CreatePastHistoryDetaile", "{\"PastHistoryList\":[{}],\"HistoryId\":3}");
            Assert.True(errors.Reached("ExaminationDB.CreatePastHistoryDetaile"));

            // A pre-employment code lookup that finds no record does not report success.
            var lookup = await post("Examination/GetPreEmployeementExaminationlistUsingCode", "{\"ParticipantCode\":\"E1\"}");
            // With no database the lookup finds no record, so StatusCode must be 0.
            Assert.Equal(0L, lookup["StatusCode"]);

            // The configuration endpoint hands back the upload configuration it read.
            var configuration = await post("ExaminationVitalAll/GetConfiguration", "{}");
            // The decrypted Data is a JSON string, so the expected text keeps its quotes.
            Assert.Equal("\"Local Drive\"", Common.DecryptAPIString_unicode((string)configuration["Data"]));

            // A hearing value of 60 on the divide-by-3 setting is graded band 2 (60 / 3 = 20).
            var band = await post("ExaminationDiagnosis/CalculateAcBcResult", "{\"AcBcValue\":60,\"confValue\":\"3\"}");
            Assert.Equal("2", Common.DecryptAPIString_unicode((string)band["Data"]));

            // A direct issue with a doctor but no medicine asks for a medicine.
            var issue = await post("OPDQuick/DirectIssueClicked", "{\"DoctorDropDownID\":4,\"ParticipantSourceId\":7,\"prescriptions\":[]}");
            Assert.Contains("Select Medicine", Common.DecryptAPIString_unicode((string)issue["Data"]));

            // A template result that the database did not save is not reported as saved.
            var saved = await post("GeneralExaminationUpdate/LoadSaveGeneralTemplateResult", "{\"strXML\":\"<Examinations />\"}");
            Assert.Equal(0L, saved["StatusCode"]);

            // An employee update that the database did not make writes no family details.
            var employee = await post("Examination/UpdateEmployeeData", "{\"EmployeeId\":5,\"EmployeeFamilyDetailsDataList\":[{\"Name\":\"A\",\"DateOfBirth\":\"2000-01-01\"}]}");
            Assert.Equal(0L, employee["StatusCode"]);
            // The family-details save must not be recorded, because it would only follow a
            // successful update.
            Assert.False(errors.Reached("EmployeeDetailsDB.CreateEmployeeFamilyDetails"));
        }

        /// <summary>
        /// Each row gives the route, the raw JSON body, and the data access member that must be
        /// recorded as reached.
        /// </summary>
        [Theory]
        [InlineData("Examination/CreateDiseasePrescriptionData", "{\"DiseasePrescription\":[{}],\"DiseasePrescriptionDetailList\":[],\"IsSelectable\":1}", "ExaminationDB.CreateDiseasePrescriptionData")]
        [InlineData("Examination/CreatePrescriptionDetaile", "{\"DiseasePrescriptionList\":[{}],\"DiseasePrescriptionId\":3}", "ExaminationDB.CreatePrescriptionDetaile")]
        [InlineData("Examination/CreateDiseaseTestDetaile", "{\"DiseaseTestList\":[{}],\"DiseaseTestId\":3}", "ExaminationDB.CreateDiseaseTestDetaile")]
        [InlineData("Examination/EmployeeAnalysisNotGet", "{\"OrgId\":1,\"DepartmentId\":0,\"SetupId\":1,\"ParticipantName\":\"\",\"ParticipantCode\":\"\",\"LocationId\":1,\"IsFreez\":false,\"ExaminationListObject\":[]}", "ExaminationDB.EmployeeAnalysisNotGet")]
        [InlineData("Examination/CreateGeneralTemplateParameterRangeAdd", "{\"GeneralTemplateParameterRangeList\":[{}],\"GeneralTemplateParameterId\":3}", "ExaminationDB.CreateGeneralTemplateParameterRangeAdd")]
        [InlineData("Examination/CreateGeneralTemplateParameterListTypeListAdd", "{\"GeneralTemplateParameterListTypeList\":[{}],\"GeneralTemplateParameterId\":3}", "ExaminationDB.CreateGeneralTemplateParameterListTypeListAdd")]
        public async Task A_body_with_its_list_under_a_key_next_to_its_other_values_reaches_the_store(string path, string body, string member)
        {
            var post = SignedInSessionStore.Api(factory, new Dictionary<string, string>());
            var errors = ErrorSink.Capture();

            await post(path, body);

            Assert.True(errors.Reached(member));
        }

        [Fact]
        public void Test_result_markup_gets_spaces_between_attributes_without_changing_their_values()
        {
            // The helper is private and static, so it is found by name; a rename makes GetMethod
            // return null and Invoke throw.
            var addSpaces = typeof(ExaminationTestAllController).GetMethod("AddMissingSpacesBetweenAttributes", BindingFlags.NonPublic | BindingFlags.Static);

            // There is no space between Id="1" and Result, which XElement.Parse would reject;
            // after the helper runs, parsing succeeds and every value is unchanged.
            string xml = (string)addSpaces.Invoke(null, new object[] { "<Test Id=\"1\"Result=\"12\" Remark=\"normal\"/>" });

            var test = XElement.Parse(xml);
            Assert.Equal("1", test.Attribute("Id").Value);
            Assert.Equal("12", test.Attribute("Result").Value);
            Assert.Equal("normal", test.Attribute("Remark").Value);
        }
    }
}
