/*
 * Runs the portal's request filter, DecryptAPIRequest, on hand-built authorization contexts and
 * checks its two outcomes. When the request passes, the context's Result stays null and the
 * request body has been replaced by its decrypted text. When it is refused, Result is a
 * CustomUnauthorizedResult with an HTTP status and a CustomError holding its own code and message.
 * Each test builds a fresh context, so no state is shared between them.
 */
using System.Text;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Portal
{
    public class DecryptAPIRequestTests
    {
        /// <summary>
        /// Builds a context around a JSON request with the AuthenticationKey, OrgId and RoleId
        /// headers. A null argument leaves that header off, which the refusal cases rely on. The
        /// default key is one the filter accepts.
        /// </summary>
        private static AuthorizationFilterContext Context(string body, string orgId = "9", string roleId = null, string key = "YOUR_AUTHENTICATION_KEY")
        {
            var http = new DefaultHttpContext();
            http.Request.ContentType = "application/json";
            http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
            if (key != null) http.Request.Headers["AuthenticationKey"] = key;
            if (orgId != null) http.Request.Headers["OrgId"] = orgId;
            if (roleId != null) http.Request.Headers["RoleId"] = roleId;
            return new AuthorizationFilterContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>());
        }

        [Fact]
        public void An_encrypted_body_reaches_the_action_as_plain_json()
        {
            string json = "{\"EmployeeId\":12}";
            // The encrypted text is serialized as a JSON string, so the body arrives quoted, as a
            // client would send it.
            var context = Context(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)));

            new DecryptAPIRequest().OnAuthorization(context);

            Assert.Null(context.Result);
            // The body stream now holds the decrypted JSON, which is what the action will read.
            Assert.Equal(json, new StreamReader(context.HttpContext.Request.Body).ReadToEnd());
        }

        [Fact]
        public void The_form_data_form_decrypts_each_posted_field_into_a_json_body()
        {
            var context = Context("");
            context.HttpContext.Request.ContentType = "application/x-www-form-urlencoded";
            context.HttpContext.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes("Id=" + Uri.EscapeDataString(Common.EncryptAPIData_unicode("12"))
                + "&Title=" + Uri.EscapeDataString(Common.EncryptAPIData_unicode("Fruits"))));

            // With these flags, the filter decrypts each url-encoded field separately and joins
            // them into one JSON object. Every value stays a string, so Id becomes "12" and not
            // 12.
            new DecryptAPIRequest(false, false, true).OnAuthorization(context);

            Assert.Null(context.Result);
            Assert.Equal("{\"Id\":\"12\",\"Title\":\"Fruits\"}", new StreamReader(context.HttpContext.Request.Body).ReadToEnd());
        }

        [Fact]
        public void A_request_with_no_content_type_is_let_through()
        {
            var context = Context("");
            context.HttpContext.Request.ContentType = null;

            new DecryptAPIRequest().OnAuthorization(context);

            Assert.Null(context.Result);
        }

        /// <summary>
        /// Row one shows OrgId is required even without roles. Row two shows OrgId is checked
        /// before RoleId. Row three shows the role "4" is refused under the (4, 5) filter, with 405
        /// as both the HTTP status and the code.
        /// </summary>
        [Theory]
        [InlineData(false, null, null, 401, 22, "OrgId not Found")]
        [InlineData(true, "9", null, 401, 22, "RoleId not Found")]
        [InlineData(true, "9", "4", 405, 405, "Access denied")]
        public void A_request_without_its_headers_or_role_is_refused(bool roles, string orgId, string roleId, int httpStatus, int code, string message)
        {
            var context = Context("", orgId, roleId);

            (roles ? new DecryptAPIRequest(4, 5) : new DecryptAPIRequest()).OnAuthorization(context);

            var result = Assert.IsType<DecryptAPIRequest.CustomUnauthorizedResult>(context.Result);
            Assert.Equal(httpStatus, result.StatusCode);
            var error = Assert.IsType<DecryptAPIRequest.CustomError>(result.Value);
            Assert.Equal(code, error.StatusCode);
            Assert.Equal(message, error.StatusMessage);
        }

        /// <summary>
        /// A missing key and a wrong key both give HTTP 401 but differ in code: 22 for missing and
        /// 11 for wrong.
        /// </summary>
        [Theory]
        [InlineData(null, 22, "Header not Found")]
        [InlineData("another key", 11, "Header not valid")]
        public void A_request_without_the_authentication_key_is_refused(string key, int code, string message)
        {
            var context = Context("", key: key);

            new DecryptAPIRequest().OnAuthorization(context);

            var result = Assert.IsType<DecryptAPIRequest.CustomUnauthorizedResult>(context.Result);
            Assert.Equal(401, result.StatusCode);
            var error = Assert.IsType<DecryptAPIRequest.CustomError>(result.Value);
            Assert.Equal(code, error.StatusCode);
            Assert.Equal(message, error.StatusMessage);
        }
    }
}
