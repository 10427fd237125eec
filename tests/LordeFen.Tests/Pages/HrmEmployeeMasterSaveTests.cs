/*
 * Checks that the employee master screens refuse writes and exports from a signed-in user who
 * holds only the read right. Each test takes the antiforgery token from the Work Location Master
 * create page, starts capturing errors, then posts straight to a handler the user may not use. No
 * database stands behind the data classes, so a save that ran would leave its failing call among
 * the captured errors. The assertion is that the named member never shows up there.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class HrmEmployeeMasterSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HrmEmployeeMasterSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Grants the read right on ten screen and task pairs and turns HIPAA compliance on in the
        /// session's configuration list. With that flag on, the HR Listing export also meets the
        /// patient-data export check, which this user does not pass.
        /// </summary>
        private static SignedInSessionStore ReadRightOnly()
        {
            var store = SignedInSessionStore.WithReadRightOnly(
                ((int)HRScreenId.EmployeeManagement.GradeMaster, (int)TaskId.Hrm.GradeMaster),
                ((int)HRScreenId.EmployeeManagement.WorkLocMaster, (int)TaskId.EmployeeManagement.WorkLocMaster),
                ((int)HRScreenId.EmployeeManagement.SectorMaster, (int)TaskId.EmployeeManagement.SectorMaster),
                ((int)HRScreenId.EmployeeManagement.VerticalMaster, (int)TaskId.Hrm.VerticalMaster),
                ((int)HRScreenId.EmployeeManagement.LegalEntityMaster, (int)TaskId.Common.LegalEntityMaster),
                ((int)HRScreenId.EmployeeManagement.FamilyDetails, (int)TaskId.EmployeeManagement.FamilyDetails),
                ((int)HRScreenId.EmployeeManagement.EmployeeGeneral, (int)TaskId.EmployeeManagement.EmployeeGeneral),
                ((int)HRScreenId.EmployeeManagement.LocationDepartmentHead, (int)TaskId.EmployeeManagement.LocationDepartmentHead),
                ((int)HRScreenId.EmployeeManagement.LocationDepartmentGroup, (int)TaskId.EmployeeManagement.LocationDepartmentGroup),
                ((int)HRScreenId.EmployeeManagement.HRListing, (int)HRScreenId.EmployeeManagement.HRListing));
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Common.IsActiveHIPPACompliance"] = "true" });
            return store;
        }

        /// <summary>
        /// Signed in with only the read right on the employee masters (and, with HIPAA compliance on, without the
        /// right to export patient data), a user who posts a save, create, delete or export anyway (with the form's
        /// token) is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("GradeMaster/Update?hdnNavId=1", "EmployeeDetailsDB.CreateGradeMaster")]
        [InlineData("GradeMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("GradeMaster/Create?hdnNavId=1", "EmployeeDetailsDB.CreateGradeMaster")]
        [InlineData("WorkLocMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("WorkLocMaster/Create?hdnNavId=1", "WorkLocationDB.InsertEmployeeDesignationMaster")]
        [InlineData("SectorMaster/Create?hdnNavId=1", "SectorMasterDB.InsertSectorMaster")]
        [InlineData("VerticalMaster/Create?hdnNavId=1", "VerticalMasterDB.InsertVerticalMaster")]
        [InlineData("LegalEntityMaster/Create?hdnNavId=1", "LegalEntityMasterDB.InsertLegalEntityMaster")]
        [InlineData("FamilyDetails/Index?handler=Delete", "EmployeeDetailsDB.EmployeeFamilyDetailRemove")]
        [InlineData("History/Index?handler=Delete", "EmployeeDetailsDB.EmployeePreviousEmploymentRemove")]
        [InlineData("LocationDepartmentHead", "LocationDepartmentHeadModel.GetEmployeeId")]
        [InlineData("HRListing/Index?handler=Export", "HRListingDB.GetHRListingSearchList")]
        public async Task Save_delete_or_export_without_the_right_reaches_no_data_class(string url, string member)
        {
            var client = ReadRightOnly().Client(factory);
            // One token serves every post because it belongs to the session, not to the screen.
            // Work Location Master's create page is fetched only to obtain it.
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Hrm/Employee/WorkLocMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            // Capturing starts after the GET, so only what the post itself causes is checked.
            var errors = ErrorSink.Capture();

            // One form carries the fields of every screen in the theory, so each handler binds
            // what it needs and gets as far as its rights check. The indexed
            // _listLocationDepartmentHeadMaster entries give Location Department Head one row with
            // an employee code and a department.
            await client.PostAsync("/Pages/Hrm/Employee/" + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Code"] = "G1",
                ["HiddenCode"] = "G1",
                ["Title"] = "Grade one",
                ["GradeNumber"] = "1",
                ["GradeMasterId"] = "1",
                ["WorkLocationId"] = "1",
                ["SectorSearchId"] = "1",
                ["familyemp"] = "5",
                ["hmEmployeeId"] = "1",
                ["_listLocationDepartmentHeadMaster[0].EmployeeCode"] = "E1",
                ["_listLocationDepartmentHeadMaster[0].OrganizationDepartmentId"] = "1"
            }));

            // The response is not inspected. The test only checks whether the data member was
            // reached.
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// Location Department Group's Save (a JSON handler), posted by a user without the create right, is refused
        /// before the save runs.
        /// </summary>
        [Fact]
        public async Task Location_department_group_save_without_the_right_reaches_no_data_class()
        {
            var client = ReadRightOnly().Client(factory);
            var page = new ScriptCall(await (await client.GetAsync("/Pages/Hrm/Employee/WorkLocMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            // SaveData's body is an array of two arrays: first the department group rows with
            // their status flag, then the chosen location.
            var response = await page.Post(client, "/Pages/Hrm/Employee/LocationDepartmentGroup", "SaveData", JArray.Parse(
                "[[{\"DepartmentGroupId\":1,\"DepartmentGroupCode\":\"D1\",\"DepartmentGroupName\":\"Stores\",\"chkstatus1\":\"Y\"}],[{\"ddlLocationId\":\"1\"}]]"));

            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            // The refusal still answers 200, so the real check is that OnPostSaveData is absent
            // from the captured errors.
            Assert.False(errors.Reached("OnPostSaveData"));
        }
    }
}
