/*
 * Calls the employee data update's save handler directly on a page model built without its
 * constructor. Each case sends a JSON body that names one column and one row, then checks the JSON
 * reply for the invalid value.
 */
using System.Runtime.CompilerServices;
using LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class HrmScreenTests
    {
        /// <summary>
        /// Loads an empty dictionary and saves nothing, so the page's TempData works with no
        /// session or cookies behind it.
        /// </summary>
        private sealed class NoTempDataProvider : ITempDataProvider
        {
            public IDictionary<string, object> LoadTempData(HttpContext context) => new Dictionary<string, object>();
            public void SaveTempData(HttpContext context, IDictionary<string, object> values) { }
        }

        /// <summary>
        /// The employee data update refuses a posted column before anything is saved: a first name
        /// must be given, a mobile number must be numeric, a UID number has at most 20 characters.
        /// </summary>
        [Theory]
        [InlineData("FirstName", "", "Enter First Name")]
        [InlineData("MobileNumber", "98x", "Enter Numeric Data In MobileNo For EmployeeCode: E1")]
        [InlineData("UIDNumber", "123456789012345678901", "Enter Less Than 20 Digit UIDNumber For EmployeeCode: E1")]
        public async Task Employee_data_update_refuses_an_invalid_column_before_saving(string column, string value, string message)
        {
            var page = (IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(IndexModel));
            page.TempData = new TempDataDictionary(new DefaultHttpContext(), new NoTempDataProvider());
            // SubCategoryText names the column being updated, and the row's SubCategory carries
            // the value. The row's Code E1 is the one quoted in the messages. The UID value has 21
            // digits, one more than allowed.
            string body = "{\"CategoryId\":\"1\",\"SubCategoryText\":\"" + column + "\",\"DataList\":[{\"Id\":1,\"EmployeeId\":2,\"Code\":\"E1\",\"SubCategory\":\"" + value + "\"}]}";

            var result = await page.OnPostSaveEmployeeData(body);

            var reply = result.Value;
            // The reply's properties are read by name through reflection. A statusCode of 0
            // together with the message is the expected refusal.
            Assert.Equal(0, (int)reply.GetType().GetProperty("statusCode").GetValue(reply));
            Assert.Equal(message, reply.GetType().GetProperty("Message").GetValue(reply));
        }
    }
}
