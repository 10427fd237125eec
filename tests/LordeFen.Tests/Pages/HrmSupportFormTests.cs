using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class HrmSupportFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HrmSupportFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The department group screen's rendered form, filled and saved, reaches the department
        /// group data class; the handler's own message for the failed save shows as an alert.
        /// </summary>
        [Fact]
        public async Task Department_group_form_saves_through_its_data_class_and_shows_the_handler_message()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1 }).Client(factory);
            const string url = "/Pages/Hrm/Employee/DepartmentGroup/Create?hdnNavId=1";

            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["SearchCodeDescription"] = "DG1";
            form["SearchDescriptionValue"] = "Group One";
            form["ddlFunctionId"] = "1";
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
            string result = await response.Content.ReadAsStringAsync();

            Assert.True(form.ContainsKey("__RequestVerificationToken"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("role=\"alert\">Error On Creation</span>", result);
            Assert.True(errors.Reached("DepartmentGroupDB.CreateDepartmentGroup"));
        }

        /// <summary>
        /// Employee Document Search's Delete Document, pressed by a user who may open the screen but holds only its read
        /// right, deletes nothing: the document's delete procedure is never reached.
        /// </summary>
        [Fact]
        public async Task Employee_document_delete_without_the_right_reaches_no_delete()
        {
            var client = SignedInSessionStore.WithReadRightOnly(((int)HRScreenId.EmployeeManagement.EmployeeDocumentSearch, (int)TaskId.EmployeeManagement.EmployeeDocumentSearch)).Client(factory);
            const string url = "/Pages/Hrm/Employee/EmployeeDocumentSearch";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, "GetdeleteDocs", page.Fill("id", "3").Body());

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(errors.Reached("OnPostGetdeleteDocs"));
        }
    }
}
