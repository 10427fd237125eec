using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class EmployeeAndMasterScreensRightsTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public EmployeeAndMasterScreensRightsTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// A signed-in user who may open the employee screen and the designation, employee type and employee type group
        /// masters but lacks their rights to delete, create or update, posting that delete, create or save anyway (with
        /// the form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("EmployeeAllDetail/Index?handler=Delete", "CommonUtilityDB.DeleteRecord")]
        [InlineData("DesignationMaster/Create?hdnNavId=1", "EmployeeDesignationDB.InsertEmployeeDesignationMaster")]
        [InlineData("EmployeeTypeMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("EmployeeTypeGroupMaster/Update?hdnNavId=1", "EmployeeTypeGroupMasterCommon.CreateOrUpdatePrintTemplate")]
        public async Task Delete_create_or_save_without_the_right_reaches_no_data_class(string url, string member)
        {
            var client = SignedInSessionStore.WithReadRightOnly(
                ((int)HRScreenId.EmployeeManagement.EmployeeAllDetail, (int)TaskId.EmployeeManagement.EmployeeAllDetail),
                ((int)HRScreenId.EmployeeManagement.DesignationMaster, (int)TaskId.EmployeeManagement.DesignationMaster),
                ((int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, (int)TaskId.Hrm.EmployeeTypeMaster),
                ((int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster, (int)TaskId.Hrm.EmployeeTypeGroupMaster)).Client(factory);
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Hrm/Employee/DesignationMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync("/Pages/Hrm/Employee/" + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Id"] = "5",
                ["Code"] = "D1",
                ["Title"] = "Welder",
                ["EmployeeTypeId"] = "3",
                ["EmployeeTypeGroupMasterId"] = "3"
            }));

            Assert.False(errors.Reached(member));
        }
    }
}
